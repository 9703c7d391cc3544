/*
 * A process-wide singleton that loads one JSON translation file per language and serves the table
 * for the current language. InitCurrentLanguage must run first, because it both sets the language
 * and loads every table, while SetCurrentLanguage only switches the key and raises
 * LanguageChanged. CurrentDicty looks the table up on each access, so a switch applies to every
 * later read.
 */
using System;
using System.IO;
using Newtonsoft.Json;

namespace Garretor.CIM.Languages;

public sealed class LanguageHelper
{
    public event EventHandler LanguageChanged;
    private static readonly LanguageHelper _instance = new LanguageHelper();
    private readonly LangDicty _langDicty = new LangDicty();

    private LanguageHelper()
    {
    }

    public static LanguageHelper Instance => _instance;

    /// <summary>
    /// 当前字典
    /// </summary>
    public DataDicty CurrentDicty => this._langDicty[CurrentLang];

    /// <summary>
    /// 当前语言
    /// </summary>
    public LangType CurrentLang { get; private set; } = LangType.CN;

    /// <summary>
    /// 初始化当前语言
    /// </summary>
    /// <param name="lang"></param>
    public void InitCurrentLanguage(LangType lang)
    {
        this.CurrentLang = lang;
        AddLangDicty();
    }

    /// <summary>
    /// 设置语言
    /// </summary>
    /// <param name="lang"></param>
    public void SetCurrentLanguage(LangType lang)
    {
        this.CurrentLang = lang;

        // Subscribers are notified only here, not during InitCurrentLanguage, and only when at
        // least one handler is attached.
        if (this.LanguageChanged != null)
            this.LanguageChanged(this, EventArgs.Empty);
    }

    /// <summary>
    /// 添加语言字典
    /// </summary>
    private void AddLangDicty()
    {
        try
        {
            // Loads CN, EN and TS in turn and replaces any tables from an earlier call, so a
            // missing file still leaves an empty table for that language.
            var enmLangs = Enum.GetValues(typeof(LangType));

            foreach (LangType enmLang in enmLangs)
            {
                //加载所有的语言
                this._langDicty.AddData(enmLang, LoadLanguageByJsonFile(enmLang));
            }
        }
        catch (Exception ex)
        {
            System.Diagnostics.Debug.WriteLine(ex.Message);
        }
    }

    /// <summary>
    /// 通过JSON 文件 加载语言
    /// </summary>
    /// <returns></returns>
    private DataDicty LoadLanguageByJsonFile(LangType lang)
    {
        var dataDicty = new DataDicty { ExistLang = false };

        try
        {
            // Resolved against the process working directory; for example, EN gives
            // Languages/EN.json under that directory.
            string langFile = Path.Combine(Environment.CurrentDirectory, "Languages", $"{lang}.json");

            //检查语言文件是否存在
            if (File.Exists(langFile))
            {
                string strLangText = File.ReadAllText(langFile, System.Text.Encoding.UTF8);
                var jsonData = JsonConvert.DeserializeObject<JsonData>(strLangText);

                if (jsonData != null)
                {
                    foreach (var item in jsonData.Dictys)
                    {
                        // A failure partway through, such as a null value, keeps the pairs added
                        // so far but reports ExistLang false.
                        dataDicty.AddData(item.Key.Trim(), item.Value.Trim());
                    }
                    dataDicty.ExistLang = true;
                }
            }
        }
        catch (Exception ex)
        {
            dataDicty.ExistLang = false;
            System.Diagnostics.Debug.WriteLine(ex.Message);
        }
        return dataDicty;
    }
}
