/*
 * Loads a tab-separated localization table from the Resources text asset Language into Array, one
 * row per line and one column per language, and selects the active language. Init does nothing
 * unless the settings enable localization; otherwise it loads the table and then sets Type, whose
 * setter raises ChangeLanguage so every subscribed LanguageCtrl refreshes. CheckLanguageCtrl and
 * RemoveLanguageCtrl walk the child Text components to attach or remove LanguageCtrl, matching
 * each text against column 0.
 */
using UnityEngine;
using UnityEngine.UI;

public class LanguageManager:MonoBehaviour
{

    public enum LanguageType
    {
        中文,
        英语,
        自适配
    }

    public static LanguageType type;

    public static LanguageType Type
    {
        get
        {
            return type;
        }
        set
        {
            type = value;
            //调用所有物体上的改变
            if (ChangeLanguage != null)
                ChangeLanguage();
        }
    }

    public static int LanguageID
    {
        // The enum order doubles as the table column: 中文 is column 0 and 英语 is column 1.
        get { return (int)Type; }
    }

    public static string[][] Array;

    public static System.Action ChangeLanguage;

    public static void Init()
    {
        if (!DataManager.mGameSettings.Localization)
        {
            return;
        }
        LoadTextAsset();
        CheckLanguage();
    }

    /// <summary>
    /// 将本地化表格，载入到Array
    /// </summary>
    static void LoadTextAsset()
    {
        TextAsset ta = Resources.Load("Language") as TextAsset; //加载文本，通常为txt
        string[] s = ta.text.Split("\n"[0]); //按行分割

        Array = new string[s.Length][];
        // Literal \n sequences in cells become real line breaks, so a single table row can hold
        // multiline text.
        for (int i = 0; i < s.Length; i++)
        {
            //将本地化表格，按列分割
            Array[i] = s[i].Replace("\\n", "\n").Split('\t');
        }
    }

    /// <summary>
    /// 检查系统的语言
    /// </summary>
    static void CheckLanguage()
    {
        //如果有语言设置
        if (DataManager.mGameSettings.LanguageType != LanguageType.自适配) 
        {
            // A fixed language in the settings overrides the system language.
            Type = DataManager.mGameSettings.LanguageType;
            return;
        }
        switch (Application.systemLanguage) // Application.systemLanguage获得系统语言
        {
            case SystemLanguage.Chinese:
            case SystemLanguage.ChineseSimplified:
            case SystemLanguage.ChineseTraditional:
                Type = LanguageType.中文;
                return;

            case SystemLanguage.English:
                Type = LanguageType.英语;
                return;
            // Any system language other than Chinese or English falls back to 中文.
            default:
                Type = LanguageType.中文;
                return;
        }
    }


    /// <summary>
    /// 获取当前字符在本地化表格中的位置
    /// </summary>
    /// <param name="_str">本地化文本，即键值</param>
    /// <returns>对应行的值，即不同语言版本的文本</returns>
    public static int GetTextID(string _str)
    {
        for (int i = 0; i < Array.GetLength(0) - 1; i++) //减1，去掉最后多余的空行
        {
            // The match is exact against column 0 and the first matching row wins; -1 means no
            // match, which LanguageCtrl treats as leaving the text as it is.
            if (_str == Array[i][0]) 
                return i;
        }
        Debug.Log("本地化索引匹配错误：" + _str);
        return -1;
    }

    public void CheckLanguageCtrl()
    {
        Debug.Log("----------初始化本地化设置----------");
        LoadTextAsset();

        //获取绑定的Text组件
        Text[] _texts = this.GetComponentsInChildren<Text>(true);
        foreach (Text _t in _texts)
        {
            int _tempint;
            // Texts that show game data, or that parse as a whole number, are skipped so live
            // values are not replaced by table text.
            if (_t.gameObject.GetComponent<ShowGameData>() != null || int.TryParse(_t.text, out _tempint))
            {
                continue;
            }

            //如果Text组件上没有langugeCtrl组件，那么就添加一个组件
            if (_t.gameObject.GetComponent<LanguageCtrl>() == null)
            {
                _t.gameObject.AddComponent<LanguageCtrl>();
            }

            //列值=文本表中列值
            LanguageCtrl tempLangugeCtrl = _t.gameObject.GetComponent<LanguageCtrl>();
            // The ID comes from the Text's current content, so this must run while the texts still
            // hold their key strings.
            tempLangugeCtrl.ID = GetTextID(tempLangugeCtrl.gameObject.GetComponent<Text>().text);
        }
        Debug.Log("----------本地化设置结束----------");
    }

    public void RemoveLanguageCtrl()
    {
        Text[] _texts = this.GetComponentsInChildren<Text>(true);
        foreach (Text _t in _texts)
        {
            LanguageCtrl _tempCtrl = _t.gameObject.GetComponent<LanguageCtrl>();
            if (_tempCtrl != null)
            {
                // Removes the component at once rather than at the end of the frame.
                DestroyImmediate(_tempCtrl);
            }
        }
        Debug.Log("移除本地化");
    }
}
