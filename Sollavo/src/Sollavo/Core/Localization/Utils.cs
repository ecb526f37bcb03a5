/*
 * Reads language-specific variants of properties by reflection, using the naming rule Property +
 * "_" + upper-case language code, such as Name_EN. The language comes from an argument, the
 * request or the current context.
 */
using System;
using System.Linq;
using SOLLAVO.Core.My;

namespace SOLLAVO.Core.Localization
{
    public class Utils
    {
        public static Boolean ContainsLocalizableProperties(ref object obj)
        {
            return false;
        }
        public static bool IsLocalizable(ref object obj, string propertyName) {
            return true;
        }
        public static string GetLocalizedSpecificPropertyName(ref object obj, string propertyName)
        {
            string finalLang = Context.CurrentContext.Language;
            return "Name_ES";
        }
        /// <summary>
        /// Appends "_" plus the current language in upper case, so "Name" with "en" gives
        /// "Name_EN"; an empty language leaves the name unchanged.
        /// </summary>
        public static string GetLocalizedSpecificPropertyName(string propertyName) {
            string localizer = "";
            string lang = Context.CurrentContext.Language;
            if (!string.IsNullOrEmpty(lang))
            {
                localizer = "_" + lang.ToUpper();
            }
            return propertyName + localizer;
        }
        /// <summary>
        /// propertyNameMatchs lists "language:Property" pairs separated by "|", for example
        /// "es:Nombre|en:Name". With language "en", the first segment starting with it, ignoring
        /// case, gives "Name", which is read by reflection; a null value gives default(T). If no
        /// segment matches, the call throws.
        /// </summary>
        public static T GetNavigationLocalizedProperty<T>(object obj, string propertyNameMatchs)
        {
            string lang = Context.CurrentContext.Language;
            string finalSelectedProperty = propertyNameMatchs.Split('|').Where(p => p.ToLower().StartsWith(lang.ToLower())).FirstOrDefault().Split(':')[1];
            if (obj.GetType().GetProperty(finalSelectedProperty).GetValue(obj) != null)
                return (T)obj.GetType().GetProperty(finalSelectedProperty).GetValue(obj);
            else
                return default(T);
        }

        public static string GetLocalizedProperty(object obj, string propertyName) {
            return GetLocalizedProperty(obj, propertyName, null);
        }
        public static string GetLocalizedProperty(object obj, string propertyName, string lang) {
            return GetLocalizedProperty<string>(obj, propertyName, lang);
        }
        public static T GetLocalizedProperty<T>(object obj, string propertyName) {
            return GetLocalizedProperty<T>(obj, propertyName, "");
        }
        public static T GetLocalizedProperty<T>(object obj, string propertyName, ContextRequest contextRequest) {
            return GetLocalizedProperty<T>(obj, propertyName, contextRequest.Language);
        }
        /// <summary>
        /// The language falls back from the argument to the current context and then to "es". The
        /// value of Property_LANG is used when that property exists and is non-null; otherwise the
        /// plain property is read. For example, Name_EN null and Name "Casa" gives "Casa". If both
        /// are null, the result is default(T).
        /// </summary>
        public static T GetLocalizedProperty<T>(object obj, string propertyName, string lang)
        {
            T result = default(T);
            if (string.IsNullOrEmpty(lang) && Context.CurrentContext != null) {
                lang = Context.CurrentContext.Language;
            }
            if (string.IsNullOrEmpty(lang)) {
                lang = "es";
            }
            object tempResult = null;
            try
            {
                tempResult = obj.GetType().GetProperty(propertyName + "_" + lang.ToUpper()).GetValue(obj, null);
            }
            catch (Exception exobj_source) {
                tempResult = obj.GetType().GetProperty(propertyName).GetValue(obj, null);
            }
            if (tempResult != null)//Exist 
            {
                result = (T)tempResult;
            }
            else
            {
                tempResult = obj.GetType().GetProperty(propertyName).GetValue(obj, null);
            }
            if (tempResult != null)//Exist 
            {
                result = (T)tempResult;
            }
            return result;
        }
    }
}
