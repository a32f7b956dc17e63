/*
 * Settings panel with sound, vibration and language rows plus a hidden restore row. The
 * constructor creates an empty SettingItem for each SettingType. InitView then gives each visible
 * row its child transform, resolves the row's Button and icon, and wires its click handler. Open
 * redraws the two toggle icons from SoundManager. Sound and vibration clicks flip the matching
 * SoundManager flag and redraw the icon, and the language click opens LanguageUI.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class SettingUI : UIBase
{
    /// <summary>
    /// Filled in the constructor, so every key already exists when InitView indexes it.
    /// </summary>
    private Dictionary<SettingType, SettingItem> dicSettingItems;
    private Button btnClose;
    protected override void InitView()
    {
        base.InitView();
        dicSettingItems[SettingType.Sound].trans = GetChildElement<Transform>("GroupSound");
        // Init must follow the trans assignment, because it reads the Button and the picIcon child
        // from trans.
        dicSettingItems[SettingType.Sound].Init();
        dicSettingItems[SettingType.Sound].button.SetBtnFunc(OnBtnSoundClick);
        dicSettingItems[SettingType.Vibration].trans = GetChildElement<Transform>("GroupVibration");
        dicSettingItems[SettingType.Vibration].Init();
        dicSettingItems[SettingType.Vibration].button.SetBtnFunc(OnBtnVibrationClick);
        dicSettingItems[SettingType.Language].trans = GetChildElement<Transform>("GroupLanguage");
        dicSettingItems[SettingType.Language].Init();
        dicSettingItems[SettingType.Language].button.SetBtnFunc(OnBtnLanguageClick);
        // The restore row is only hidden, never initialised, so its button and picIcon stay null.
        dicSettingItems[SettingType.Restore].trans = GetChildElement<Transform>("GroupRestore");
        dicSettingItems[SettingType.Restore].trans.gameObject.SetActive(false);
        btnClose = GetChildElement<Button>("picMask");
        // The picMask object acts as the close button, through OnBtnCloseClick typed with this
        // panel.
        btnClose.SetBtnFunc(OnBtnCloseClick<SettingUI>);
    }

    public SettingUI()
    {
        dicSettingItems = new Dictionary<SettingType, SettingItem>
        {
            { SettingType.Sound,new SettingItem()},
            { SettingType.Vibration,new SettingItem()},
            { SettingType.Language,new SettingItem()},
            { SettingType.Restore,new SettingItem()},
        };
    }
    protected override void Open()
    {
        base.Open();
        // Icons are read from SoundManager on every open rather than once in InitView, so they
        // follow the current flags.
        RefreshSound();
        RefreshVibration();
    }

    private void RefreshSound()
    {
        // The sprite ending in a is shown while sound is on, and the one ending in b while it is
        // off.
        if (SoundManager.getInstance.IsSound)
        {
            dicSettingItems[SettingType.Sound].picIcon.sprite = ResourcesManager.GetSprite("UI_shezhi01a", true);
        }
        else
        {
            dicSettingItems[SettingType.Sound].picIcon.sprite = ResourcesManager.GetSprite("UI_shezhi01b", true);
        }
    }

    private void RefreshVibration()
    {
        if (SoundManager.getInstance.IsVibrate)
        {
            dicSettingItems[SettingType.Vibration].picIcon.sprite = ResourcesManager.GetSprite("UI_shezhi02a", true);
        }
        else
        {
            dicSettingItems[SettingType.Vibration].picIcon.sprite = ResourcesManager.GetSprite("UI_shezhi02b", true);
        }
    }
    
    private void OnBtnSoundClick()
    {
        bool isOn = SoundManager.getInstance.IsSound;
        // The stored flag is flipped first and the icon redrawn afterwards, so the icon shows the
        // value SoundManager now holds.
        SoundManager.getInstance.IsSound = !isOn;
        RefreshSound();
    }

    private void OnBtnVibrationClick()
    {
        bool isOn = SoundManager.getInstance.IsVibrate;
        SoundManager.getInstance.IsVibrate = !isOn;
        RefreshVibration();
    }

    private void OnBtnLanguageClick()
    {
        UIManager.getInstance.Open<LanguageUI>();
    }

    private void OnBtnRestoreClick()
    {

    }

    /// <summary>
    /// Keys of dicSettingItems; every key InitView reads needs an entry added in the constructor,
    /// or the lookup throws KeyNotFoundException.
    /// </summary>
    enum SettingType
    {
        //声音
        Sound,
        //震动
        Vibration,
        //语言
        Language,
        //购买
        Restore,
    }

    /// <summary>
    /// Holds one row's transform plus the Button and icon Image that Init finds on it. Init needs
    /// trans set and a child named picIcon; without them it throws.
    /// </summary>
    class SettingItem
    {
        public Transform trans;
        public Button button;
        public Image picIcon;
        public void Init()
        {
            button = trans.GetComponent<Button>();
            picIcon = trans.Find("picIcon").GetComponent<Image>();
        }
    }
}
