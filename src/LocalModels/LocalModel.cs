using System.Collections.Generic;
using UnityEngine;

namespace LocalModels
{
    /// <summary>
    /// One data table, loaded on first use from the text asset "LocalData/&lt;file&gt;": a header
    /// line of column names, then one row a line with tab-separated fields in readImpl order.
    /// GetAllElement keeps every row in file order; by key, a later row with the same key wins.
    /// </summary>
    public abstract class LocalModel<TBean, TKey> where TBean : LocalBean
    {
        private List<TBean> listBean;
        private Dictionary<TKey, TBean> dicBean;

        protected abstract BeanBuilder GetBuilder();

        protected abstract TKey GetBeanKey(TBean bean);

        /// <summary>
        /// The row with this key, or null when there is none.
        /// </summary>
        public TBean GetElementById(TKey id)
        {
            Load();
            TBean bean;
            dicBean.TryGetValue(id, out bean);
            return bean;
        }

        public IList<TBean> GetAllElement()
        {
            Load();
            return listBean;
        }

        private void Load()
        {
            if (listBean != null)
            {
                return;
            }
            listBean = new List<TBean>();
            dicBean = new Dictionary<TKey, TBean>();
            BeanBuilder builder = GetBuilder();
            TextAsset asset = Resources.Load<TextAsset>("LocalData/" + builder.GetFilename());
            if (asset == null)
            {
                Debug.LogError("Table not found: LocalData/" + builder.GetFilename());
                return;
            }
            string[] lines = asset.text.Split('\n');
            // Line 0 holds the column names; blank lines are skipped.
            for (int i = 1; i < lines.Length; i++)
            {
                string line = lines[i].TrimEnd('\r');
                if (line.Trim().Length == 0)
                {
                    continue;
                }
                TBean bean = (TBean)builder.createBean();
                if (bean.Read(line.Split('\t')))
                {
                    listBean.Add(bean);
                    dicBean[GetBeanKey(bean)] = bean;
                }
            }
        }
    }
}
