using System.Globalization;

namespace LocalModels
{
    /// <summary>
    /// Makes the beans of one table and names the table's data file.
    /// </summary>
    public abstract class BeanBuilder
    {
        public abstract LocalBean createBean();

        public abstract string GetFilename();
    }

    /// <summary>
    /// One table row. readImpl pulls the row's fields in column order through readInt, readFloat
    /// and readLocalString; a missing or malformed number reads as 0, a missing text as empty.
    /// </summary>
    public abstract class LocalBean : BeanBuilder
    {
        private string[] fields;
        private int fieldIndex;

        /// <summary>
        /// Fills this bean from one row's fields; false when readImpl rejects the row.
        /// </summary>
        internal bool Read(string[] rowFields)
        {
            fields = rowFields;
            fieldIndex = 0;
            bool result = readImpl();
            fields = null;
            return result;
        }

        protected abstract bool readImpl();

        protected int readInt()
        {
            int value;
            int.TryParse(NextField(), NumberStyles.Integer, CultureInfo.InvariantCulture, out value);
            return value;
        }

        protected float readFloat()
        {
            float value;
            float.TryParse(NextField(), NumberStyles.Float, CultureInfo.InvariantCulture, out value);
            return value;
        }

        protected string readLocalString()
        {
            return NextField();
        }

        private string NextField()
        {
            string field = fieldIndex < fields.Length ? fields[fieldIndex] : string.Empty;
            fieldIndex++;
            return field;
        }
    }
}
