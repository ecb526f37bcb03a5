using System;
using System.IO;
using SOLLAVO.Core.My;

namespace SOLLAVO.Core.Resources
{
    /// <summary>
    /// Text templates (mail bodies, footers) of a module, read from
    /// &lt;app folder&gt;/&lt;moduleKey&gt;/&lt;path&gt;. A template that is not there gives an empty text.
    /// </summary>
    public static class Content
    {
        public static string GetContent(string moduleKey, string path, ContextRequest contextRequest)
        {
            string file = Path.Combine(AppContext.BaseDirectory, moduleKey, path.Replace('/', Path.DirectorySeparatorChar));
            return File.Exists(file) ? File.ReadAllText(file) : string.Empty;
        }

        /// <summary>The template for the request's language: path + "_" + two-letter language
        /// (ES, EN…) + ".html", else the Spanish one.</summary>
        public static string GetContentAutoLang(string moduleKey, string path, ContextRequest contextRequest)
        {
            string lang = (contextRequest?.Language ?? "es");
            lang = lang.Length >= 2 ? lang.Substring(0, 2).ToUpperInvariant() : "ES";
            string text = GetContent(moduleKey, path + "_" + lang + ".html", contextRequest);
            if (string.IsNullOrEmpty(text) && lang != "ES")
                text = GetContent(moduleKey, path + "_ES.html", contextRequest);
            return text;
        }
    }
}
