using System.ComponentModel;
using System.Configuration;

namespace MyLibrary
{
    public static class WebPage
    {
        /// <summary>
        /// The page's settings: a new T whose properties take the values of the appSettings
        /// "&lt;page name&gt;.&lt;property&gt;" that exist (e.g. "Default.PageSize"); the others keep T's defaults.
        /// </summary>
        public static T GetPageSettingsByModel<T>(string pPageName) where T : new()
        {
            T settings = new T();
            foreach (PropertyDescriptor property in TypeDescriptor.GetProperties(typeof(T)))
            {
                string value = ConfigurationManager.AppSettings[pPageName + "." + property.Name];
                if (value != null && !property.IsReadOnly)
                    property.SetValue(settings, property.Converter.ConvertFromInvariantString(value));
            }
            return settings;
        }
    }
}
