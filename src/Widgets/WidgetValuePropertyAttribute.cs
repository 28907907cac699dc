using System;

namespace Fenbera.Applications.DrawAnywhere.Widgets
{
    /// <summary>
    /// This marks a dependency property of a widget class as a value, by the name of its static
    /// field. A class may carry several, and subclasses inherit them.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public class WidgetValuePropertyAttribute : Attribute
    {
        /// <summary>
        /// Name of the static DependencyProperty field, ending in "Property".
        /// </summary>
        public string DependencyPropertyName
        {
            get { return dependencyPropertyName; }
        }
        private string dependencyPropertyName;

        /// <summary>
        /// Category of the Widget Schema Element.
        /// </summary>
        public string Category
        {
            get { return category; }
            set { category = value; }
        }
        private string category;

        public WidgetValuePropertyAttribute(string dependencyPropertyName)
        {
            this.dependencyPropertyName = dependencyPropertyName;
        }
    }
}
