/*
 * Registers a startup step that wraps language loading in begin and end notices; the builder must
 * implement INoticeStepMessage or the cast throws.
 */
using Garretor.App;

namespace Garretor.CIM.Languages.Extensions;

public static class AppBuilderExtensions
{
    public static IAppBuilder UseLanguage(this IAppBuilder appBuilder, LangType lang = LangType.CN)
    {
        string stepName = "启用语言包";
        ((INoticeStepMessage)appBuilder).BeginStep(stepName);
        LanguageHelper.Instance.InitCurrentLanguage(lang);
        ((INoticeStepMessage)appBuilder).EndStep(stepName);
        return appBuilder;
    }
}
