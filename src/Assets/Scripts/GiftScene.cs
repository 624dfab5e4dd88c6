/*
 * Redeems gift codes typed into an input field for balloon skins and gold. Each reward has a
 * static bool property backed by a PlayerPrefs int, where 1 means claimed and any other value
 * means not claimed, so claims persist and any class can check them. Sure reads the InputField
 * text and matches it by length and a five-letter prefix through an else-if chain. It then parses
 * the remaining digits, and a number in range unlocks and selects a skin, adds gold, sets that
 * claim flag and refreshes the skin UI. EndEdit also stores text, but Sure replaces code from the
 * field before using it.
 */
using UnityEngine;
using UnityEngine.UI;
public class GiftScene : SceneCtrl
{
    public Text Tip;//提示
    string code;//兑换码
    /// <summary>
    /// A missing key reads as not claimed through the default 0, and the setter writes 1 or 0. The
    /// same pattern repeats for each reward property below.
    /// </summary>
    public static bool HasGetBlueReward//蓝球皮肤
    {
        get
        {
            return PlayerPrefs.GetInt("HasGetBlueReward", 0) == 1;
        }
        set
        {
            if (value)
                PlayerPrefs.SetInt("HasGetBlueReward", 1);
            else
                PlayerPrefs.SetInt("HasGetBlueReward", 0);
        }
    }
    /// <summary>
    /// Guards the "BBLLB" branch of Sure.
    /// </summary>
    public static bool HasGetRedReward//红球皮肤
    {
        get
        {
            return PlayerPrefs.GetInt("HasGetRedReward", 0) == 1;
        }
        set
        {
            if (value)
                PlayerPrefs.SetInt("HasGetRedReward", 1);
            else
                PlayerPrefs.SetInt("HasGetRedReward", 0);
        }
    }
    /// <summary>
    /// Guards the "BHQQF" branch of Sure.
    /// </summary>
    public static bool HasGetValentineReward//情人节皮肤
    {
        get
        {
            return PlayerPrefs.GetInt("HasGetValentineReward", 0) == 1;
        }
        set
        {
            if (value)
                PlayerPrefs.SetInt("HasGetValentineReward", 1);
            else
                PlayerPrefs.SetInt("HasGetValentineReward", 0);
        }
    }
    /// <summary>
    /// Guards the "BBLLC" branch of Sure.
    /// </summary>
    public static bool HasGetYellowReward//黄色及颜色
    {
        get
        {
            return PlayerPrefs.GetInt("HasGetYellowReward", 0) == 1;
        }
        set
        {
            if (value)
                PlayerPrefs.SetInt("HasGetYellowReward", 1);
            else
                PlayerPrefs.SetInt("HasGetYellowReward", 0);
        }
    }
    /// <summary>
    /// Guards the "BBZLA" branch of Sure.
    /// </summary>
    public static bool HasGetDragonReward
    {
        get
        {
            return PlayerPrefs.GetInt("HasGetDragonReward", 0) == 1;
        }
        set
        {
            if (value)
                PlayerPrefs.SetInt("HasGetDragonReward", 1);
            else
                PlayerPrefs.SetInt("HasGetDragonReward", 0);
        }
    }
    /// <summary>
    /// Guards the "BBZLB" branch of Sure.
    /// </summary>
    public static bool HasGetFootBallReward//足球皮肤
    {
        get
        {
            return PlayerPrefs.GetInt("HasGetFootBallReward", 0) == 1;
        }
        set
        {
            if (value)
                PlayerPrefs.SetInt("HasGetFootBallReward", 1);
            else
                PlayerPrefs.SetInt("HasGetFootBallReward", 0);
        }
    }
    /// <summary>
    /// Guards the length-10 "BBFTN" branch of Sure.
    /// </summary>
    public static bool HasGet_4399Reward
    {
        get
        {
            return PlayerPrefs.GetInt("HasGet_4399Reward", 0) == 1;
        }
        set
        {
            if (value)
                PlayerPrefs.SetInt("HasGet_4399Reward", 1);
            else
                PlayerPrefs.SetInt("HasGet_4399Reward", 0);
        }
    }
    /// <summary>
    /// Guards the length-10 "BBFTH" branch of Sure.
    /// </summary>
    public static bool HasGetHaoYouReward//好游快爆皮肤
    {
        get
        {
            return PlayerPrefs.GetInt("HasGetHaoYouReward", 0) == 1;
        }
        set
        {
            if (value)
                PlayerPrefs.SetInt("HasGetHaoYouReward", 1);
            else
                PlayerPrefs.SetInt("HasGetHaoYouReward", 0);
        }
    }
    /// <summary>
    /// Guards the length-10 "ASDQQ" branch of Sure.
    /// </summary>
    public static bool HasGetChristmasReward//圣诞节皮肤
    {
        get
        {
            return PlayerPrefs.GetInt("HasGetChristmasReward", 0) == 1;
        }
        set
        {
            if (value)
                PlayerPrefs.SetInt("HasGetChristmasReward", 1);
            else
                PlayerPrefs.SetInt("HasGetChristmasReward", 0);
        }
    }


    /// <summary>
    /// Clears the code and message each time the panel opens, so a result from the last visit does
    /// not linger.
    /// </summary>
    private void OnEnable()
    {
        code = string.Empty;
        Tip.text = string.Empty;
    }
    /// <summary>
    /// Stores the text from the input's end-edit event; Sure overwrites it from inputText.text
    /// before use.
    /// </summary>
    public void EndEdit(string _s)
    {
        code = _s;
    }

    /// <summary>
    /// 确定兑换码有效
    /// </summary>
    public InputField inputText;
    /// <summary>
    /// Each branch needs the right length, its prefix, and an unclaimed flag. Once a flag is set, a
    /// code with that prefix fails its branch, matches no other prefix, and reaches the final else.
    /// </summary>
    public void Sure()
    {
        //有些机型_s无法接受完整值 需要采用下面的方法才是能获得准确信息
        code = inputText.text;
        // Logged so the raw field value can be compared with what the end-edit event delivered.
        Debug.Log("inputText.text" + inputText.text);
        //蓝球
        if ((code.Length == 9) && (code.StartsWith("BBLLA")) && (!HasGetBlueReward))
        {
            try
            {
                // Strips the five-letter prefix and parses the rest. "BBLLA0123" gives "0123",
                // which is 123; "BBLLAabcd" throws FormatException.
                int _i = int.Parse(code.Remove(0, 5));
                Debug.Log("_i" + _i);
                // A nine-character code leaves four digits (at most 9999), and only 1 to 5000 are
                // accepted. "BBLLA0000" gives 0 and is rejected.
                if ((_i > 0) && (_i <= 5000))
                {
                    Tip.text = "恭喜";
                    // Writes 0 under "BalloonSkin9" for skin 9 and then makes 9 the selected skin.
                    PlayerPrefs.SetInt("BalloonSkin" + 9, 0);
                    GameManager.BalloonSkinID = 9;
                    // Each successful redemption also grants gold: 10 here.
                    GameManager.Gold += 10;
                    // Setting the flag after granting means a repeat of this code falls through to
                    // the final error message.
                    HasGetBlueReward = true;
                    UIBalloonSkinTitleItem.CheckBalloonSkinTitleItem();
                    // Check is only called when something has assigned it, because the skin panel
                    // may not be listening.
                    if (UIBalloonSkin.Check != null)
                        UIBalloonSkin.Check();
                }
                else
                {
                    Tip.text = "请输入正确的兑换码";
                }
            }
            catch (System.Exception _e)//添加多点击容错
            {
                Debug.Log(_e.GetType().ToString());
                // Only a FormatException changes the message; any other exception is only logged,
                // and Tip keeps its previous text.
                if (_e.GetType() == typeof(System.FormatException))
                {
                    Tip.text = "请输入正确的兑换码";
                }
            }
        }
        //红球
        else if ((code.Length == 9) && (code.StartsWith("BBLLB")) && (!HasGetRedReward))
        {
            // Same flow as the blue branch, for skin 7 under the red flag.
            try
            {
                // Example: "BBLLB4999" gives 4999, which is accepted; "BBLLB6000" gives 6000 and
                // shows the error text.
                int _i = int.Parse(code.Remove(0, 5));
                if ((_i > 0) && (_i <= 5000))
                {
                    Tip.text = "恭喜";
                    // Unlocks skin 7 under the key "BalloonSkin7".
                    PlayerPrefs.SetInt("BalloonSkin" + 7, 0);
                    GameManager.BalloonSkinID = 7;
                    GameManager.Gold += 10;
                    HasGetRedReward = true;
                    UIBalloonSkinTitleItem.CheckBalloonSkinTitleItem();
                    if (UIBalloonSkin.Check != null)
                        UIBalloonSkin.Check();
                }
                else
                {
                    Tip.text = "请输入正确的兑换码..";
                }
            }
            catch (System.Exception _e)//添加多点击容错
            {
                Debug.Log(_e.GetType().ToString());
                if (_e.GetType() == typeof(System.FormatException))
                {
                    Tip.text = "请输入正确的兑换码";
                }
            }
        }
        //黄球
        else if ((code.Length == 9) && (code.StartsWith("BBLLC")) && (!HasGetYellowReward))
        {
            // Same flow for skin 2 under the yellow flag.
            try
            {
                int _i = int.Parse(code.Remove(0, 5));
                if ((_i > 0) && (_i <= 5000))
                {
                    Tip.text = "恭喜";
                    // Unlocks skin 2 under the key "BalloonSkin2".
                    PlayerPrefs.SetInt("BalloonSkin" + 2, 0);
                    GameManager.BalloonSkinID = 2;
                    GameManager.Gold += 10;
                    HasGetYellowReward = true;
                    UIBalloonSkinTitleItem.CheckBalloonSkinTitleItem();
                    if (UIBalloonSkin.Check != null)
                        UIBalloonSkin.Check();

                }
                else
                {
                    Tip.text = "请输入正确的兑换码";
                }
            }
            catch (System.Exception _e)//添加多点击容错
            {
                Debug.Log(_e.GetType().ToString());
                if (_e.GetType() == typeof(System.FormatException))
                {
                    Tip.text = "请输入正确的兑换码";
                }
            }
        }

        //地球
        else if ((code.Length == 9) && (code.StartsWith("BBZLA")) && (!HasGetDragonReward))
        {
            // Same flow for skin 12 under HasGetDragonReward.
            try
            {
                int _i = int.Parse(code.Remove(0, 5));
                if ((_i > 0) && (_i <= 5000))
                {
                    Tip.text = "恭喜";
                    // Unlocks skin 12 under the key "BalloonSkin12".
                    PlayerPrefs.SetInt("BalloonSkin" + 12, 0);
                    GameManager.BalloonSkinID = 12;
                    GameManager.Gold += 10;
                    HasGetDragonReward = true;
                    UIBalloonSkinTitleItem.CheckBalloonSkinTitleItem();
                    if (UIBalloonSkin.Check != null)
                        UIBalloonSkin.Check();

                }
                else
                {
                    Tip.text = "请输入正确的兑换码";
                }
            }
            catch (System.Exception _e)//添加多点击容错
            {
                Debug.Log(_e.GetType().ToString());
                if (_e.GetType() == typeof(System.FormatException))
                {
                    Tip.text = "请输入正确的兑换码";
                }
            }
        }
        //足球
        else if ((code.Length == 9) && (code.StartsWith("BBZLB")) && (!HasGetFootBallReward))
        {
            // Same flow for skin 11 under the football flag.
            try
            {
                int _i = int.Parse(code.Remove(0, 5));
                if ((_i > 0) && (_i <= 5000))
                {
                    Tip.text = "恭喜";
                    // Unlocks skin 11 under the key "BalloonSkin11".
                    PlayerPrefs.SetInt("BalloonSkin" + 11, 0);
                    GameManager.BalloonSkinID = 11;
                    GameManager.Gold += 10;
                    HasGetFootBallReward = true;
                    UIBalloonSkinTitleItem.CheckBalloonSkinTitleItem();
                    if (UIBalloonSkin.Check != null)
                        UIBalloonSkin.Check();

                }
                else
                {
                    Tip.text = "请输入正确的兑换码..";
                }
            }
            catch (System.Exception _e)//添加多点击容错
            {
                Debug.Log(_e.GetType().ToString());
                if (_e.GetType() == typeof(System.FormatException))
                {
                    Tip.text = "请输入正确的兑换码";
                }
            }
        }
        //情人节
        else if ((code.Length == 9) && (code.StartsWith("BHQQF")) && (!HasGetValentineReward))
        {
            // Same flow for skin 27 under the valentine flag.
            try
            {
                int _i = int.Parse(code.Remove(0, 5));
                if ((_i > 0) && (_i <= 5000))
                {
                    Tip.text = "恭喜";
                    // Unlocks skin 27 under the key "BalloonSkin27".
                    PlayerPrefs.SetInt("BalloonSkin" + 27, 0);
                    GameManager.BalloonSkinID = 27;
                    GameManager.Gold += 10;
                    HasGetValentineReward = true;
                    UIBalloonSkinTitleItem.CheckBalloonSkinTitleItem();
                    if (UIBalloonSkin.Check != null)
                        UIBalloonSkin.Check();

                }
                else
                {
                    Tip.text = "请输入正确的兑换码..";
                }
            }
            catch (System.Exception _e)//添加多点击容错
            {
                Debug.Log(_e.GetType().ToString());
                if (_e.GetType() == typeof(System.FormatException))
                {
                    Tip.text = "请输入正确的兑换码";
                }
            }
        }
        else if ((code.Length == 10) && code.StartsWith("BBFTN") && (!HasGet_4399Reward))
        {
            // Ten-character codes leave five digits, so this branch and the two after it accept 1
            // to 50000.
            try
            {
                // Example: "BBFTN12345" gives 12345, which is accepted; "BBFTN50001" is over the
                // limit and shows the error text.
                int _i = int.Parse(code.Remove(0, 5));
                if ((_i > 0) && (_i <= 50000))
                {
                    Tip.text = "恭喜";
                    // Unlocks skin 13 under the key "BalloonSkin13".
                    PlayerPrefs.SetInt("BalloonSkin" + 13, 0);
                    GameManager.BalloonSkinID = 13;
                    GameManager.Gold += 10;
                    HasGet_4399Reward = true;
                    UIBalloonSkinTitleItem.CheckBalloonSkinTitleItem();
                    if (UIBalloonSkin.Check != null)
                        UIBalloonSkin.Check();

                }
                else
                {
                    Tip.text = "请输入正确的兑换码";
                }
            }
            catch (System.Exception _e)//添加多点击容错
            {
                Debug.Log(_e.GetType().ToString());
                if (_e.GetType() == typeof(System.FormatException))
                {
                    Tip.text = "请输入正确的兑换码";
                }
            }
        }
        else if ((code.Length == 10) && code.StartsWith("ASDQQ") && (!HasGetChristmasReward))
        {
            // Same ten-character flow for skin 28.
            try
            {
                int _i = int.Parse(code.Remove(0, 5));
                if ((_i > 0) && (_i <= 50000))
                {
                    Tip.text = "恭喜";
                    PlayerPrefs.SetInt("BalloonSkin" + 28, 0);
                    GameManager.BalloonSkinID = 28;
                    // This branch grants 60 gold, where every other branch grants 10.
                    GameManager.Gold += 60;
                    HasGetChristmasReward = true;
                    UIBalloonSkinTitleItem.CheckBalloonSkinTitleItem();
                    if (UIBalloonSkin.Check != null)
                        UIBalloonSkin.Check();

                }
                else
                {
                    Tip.text = "请输入正确的兑换码";
                }
            }
            catch (System.Exception _e)//添加多点击容错
            {
                Debug.Log(_e.GetType().ToString());
                if (_e.GetType() == typeof(System.FormatException))
                {
                    Tip.text = "请输入正确的兑换码";
                }
            }
        }
        //好游快爆
        else if ((code.Length == 10) && code.StartsWith("BBFTH") && (!HasGetHaoYouReward))
        {
            try
            {
                // Same ten-character flow for skin 14.
                int _i = int.Parse(code.Remove(0, 5));
                if ((_i > 0) && (_i <= 50000))
                {
                    Tip.text = "恭喜";
                    // Unlocks skin 14 under the key "BalloonSkin14".
                    PlayerPrefs.SetInt("BalloonSkin" + 14, 0);
                    GameManager.BalloonSkinID = 14;
                    GameManager.Gold += 10;
                    HasGetHaoYouReward = true;
                    UIBalloonSkinTitleItem.CheckBalloonSkinTitleItem();
                    if (UIBalloonSkin.Check != null)
                        UIBalloonSkin.Check();

                }
                else
                {
                    Tip.text = "请输入正确的兑换码";
                }
            }
            catch (System.Exception _e)//添加多点击容错
            {
                Debug.Log(_e.GetType().ToString());
                if (_e.GetType() == typeof(System.FormatException))
                {
                    Tip.text = "请输入正确的兑换码";
                }
            }
        }
        else
        {
            // Reached for a wrong length, an unknown prefix, or a reward that was already claimed.
            Tip.text = "请输入正确的兑换码";
        }
    }
    public void Close()
    {
        // Closes this panel through SceneManager.
        SceneManager.instance.CloseScene(SceneManager.SceneName.Gift);
    }
}
