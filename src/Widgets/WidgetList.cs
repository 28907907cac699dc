using System.Collections.Generic;

namespace Fenbera.Applications.DrawAnywhere.Widgets
{
    /// <summary>
    /// A list of widgets. Being a named non-generic type, it lets GenericListDeSerializer find
    /// widget types by element name in its namespace and assembly.
    /// </summary>
    public class WidgetList : List<Widget>
    {
    }
}
