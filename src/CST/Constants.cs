using System;
using System.Configuration;

namespace NorneMex.CST
{
    public static class Constants
    {
        /// <summary>
        /// Held as its number, since a static field of the nested enum type would load App, and
        /// with it WPF, before any window is shown.
        /// </summary>
        private static int modelValue = (int)Enum.Parse(typeof(App.PAT_Model), ConfigurationManager.AppSettings["Model"] ?? "H_0");

        /// <summary>
        /// The Model app setting, such as "H_0" or "T_2"; H_0 when the setting is absent.
        /// </summary>
        public static App.PAT_Model model
        {
            get { return (App.PAT_Model)modelValue; }
            set { modelValue = (int)value; }
        }
    }
}
