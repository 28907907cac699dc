using System.Collections.Generic;
using System.Windows.Input;

namespace Fenbera.Applications.DrawAnywhere {
    /// <summary>
    /// Helpers for command bindings.
    /// </summary>
    public static class CommandBindingHelper {
        /// <summary>
        /// Adds each of the given bindings to a command binding collection.
        /// </summary>
        /// <param name="commandBindings">The collection that receives the bindings.</param>
        /// <param name="bindings">The bindings to add.</param>
        public static void AddCommandBindings(CommandBindingCollection commandBindings, IEnumerable<CommandBinding> bindings) {
            foreach (CommandBinding binding in bindings)
                commandBindings.Add(binding);
        }
    }
}
