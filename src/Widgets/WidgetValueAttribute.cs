/*
 * Attribute that tags a widget property, field, parameter or return value with a category and a
 * hidden flag, read back through reflection.
 */
using System;
using System.Xml.Serialization;
using System.Windows;
using System.Windows.Ink;
using System.Windows.Controls;

using System.Timers;
using System.Windows.Resources;

namespace Fenbera.Applications.DrawAnywhere.Widgets
{
    /// <summary>
    /// AllowMultiple = false makes a second use of this attribute on the same target a compile
    /// error.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Parameter | AttributeTargets.ReturnValue, AllowMultiple = false)]
    public class WidgetValueAttribute : Attribute
    {
        /// <summary>
        /// Category of the Widget Schema Element.
        /// </summary>
        public string Category
        {
            get { return category; }
            set { category = value; }
        }
        private string category;

        /// <summary>
        /// Set IsHidden attribute value
        /// </summary>
        public bool IsHidden
        {
            get { return isHidden; }
            set { isHidden = value; }
        }
        /// <summary>
        /// Left at false unless IsHidden is set, so values are shown by default.
        /// </summary>
        private bool isHidden;

        public WidgetValueAttribute()
        {
            // Named arguments such as Category = "..." are applied after this constructor runs, so
            // they replace this default.
            Category = "Miscellanious";
        }
    }
}
