using System;

namespace Fenbera.Applications.DrawAnywhere.Widgets
{
    /// <summary>
    /// This names a widget class and describes it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class WidgetAttribute : Attribute
    {
        /// <summary>
        /// Name of the widget.
        /// </summary>
        public string Name
        {
            get { return name; }
        }
        private string name;

        /// <summary>
        /// What the widget is.
        /// </summary>
        public string Description
        {
            get { return description; }
            set { description = value; }
        }
        private string description;

        public WidgetAttribute(string name)
        {
            this.name = name;
        }
    }
}
