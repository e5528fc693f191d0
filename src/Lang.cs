/*
 * Looks up display text by key in a Chinese or an English table chosen by isCn, through a single
 * instance built by the static initializer.
 */
using System.Collections.Generic;

public class Lang
{
    private Dictionary<string, string> cn = new Dictionary<string, string>();
    public static Lang Instance()
    {
        return _instance;
    }
    /// <summary>
    /// Instance field initializers run before the constructor body, so cn and eng both exist when
    /// init fills them, even though eng is declared after this line.
    /// </summary>
    private static Lang _instance = new Lang();
    private Dictionary<string, string> eng = new Dictionary<string, string>();
    private bool isCn = true;
    private Lang()
    {
        init();
    }

    /// <summary>
    /// Dictionary.Add rejects keys already present, so calling this public method a second time
    /// throws ArgumentException.
    /// </summary>
    public void init()
    {
        cn.Add("I'M NOT CALLED PIG HEAD THREE", "我不叫猪头三");
        cn.Add("LOADING", "载入中");
        cn.Add("Crazy Bounce", "载入中");
        cn.Add("CHARACTERS", "人物");
        cn.Add("THEMES", "主题");
        cn.Add("LEVEL COMPLETED", "关卡完成!");
        eng.Add("I'M NOT CALLED PIG HEAD THREE", "I'm not called pig head three");
        eng.Add("LOADING", "Loading……");
        eng.Add("Crazy Bounce", "Crazy Bounce");
        eng.Add("CHARACTERS", "Characters");
        eng.Add("THEMES", "Themes");
        eng.Add("LEVEL COMPLETED", "Level Completed");
    }
    public string getWord(int key)
    {
        // The number is matched as its decimal text, e.g. 5 becomes "5". Only the active table is
        // searched, with no fallback to the other language, and a miss returns "404".
        var k = key.ToString();
        if (isCn)
        {
            if (cn.ContainsKey(k))
            {
                return cn[k];
            }
        }
        else
        {
            if (eng.ContainsKey(k))
            {
                return eng[k];
            }
        }
        return "404";
    }
    public string getWord(string key)
    {
        if (isCn)
        {
            if (cn.ContainsKey(key))
            {
                return cn[key];
            }
        }
        else
        {
            if (eng.ContainsKey(key))
            {
                return eng[key];
            }
        }
        // A miss in this overload returns "404Nofund", unlike the "404" of the int overload.
        return "404Nofund";
    }
}
