using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;

namespace Fenbera.Applications.DrawAnywhere {
    /// <summary>
    /// An InkCanvas that remembers the changes of its strokes and elements, so that each can be
    /// taken back with Undo.
    /// </summary>
    public class InkCanvasExt : InkCanvas {
        #region Attributes
        /// <summary>
        /// One entry a step; a step holds the actions that take back its changes, in the order
        /// the changes were made.
        /// </summary>
        private readonly Stack<List<Action>> undoStack = new Stack<List<Action>>();
        /// <summary>
        /// The step that gathers the changes while Batch runs; null otherwise.
        /// </summary>
        private List<Action> batch;
        /// <summary>
        /// Set while Undo runs, so that taking a step back is not itself recorded.
        /// </summary>
        private bool undoing;
        #endregion
        #region Constructor
        /// <summary>
        /// Starts recording the changes of the strokes.
        /// </summary>
        public InkCanvasExt() {
            // InkCanvas's own style paints the window colour, which would hide the layer's
            // Background behind it.
            this.Background = Brushes.Transparent;
            this.Strokes.StrokesChanged += this.Strokes_StrokesChanged;
            // InkCanvas's class bindings would take these keys and mark them handled even when
            // its commands cannot run; NotACommand lets them go on to the canvas and the window.
            this.InputBindings.Add(new KeyBinding(ApplicationCommands.NotACommand, Key.A, ModifierKeys.Control));
            this.InputBindings.Add(new KeyBinding(ApplicationCommands.NotACommand, Key.Delete, ModifierKeys.None));
            this.InputBindings.Add(new KeyBinding(ApplicationCommands.NotACommand, Key.Escape, ModifierKeys.None));
        }
        #endregion
        #region Public methods
        /// <summary>
        /// Adds an element to the children, as a change that Undo takes back.
        /// </summary>
        public void AddElement(UIElement element) {
            this.Children.Add(element);
            this.Record(() => this.Children.Remove(element));
        }

        /// <summary>
        /// Removes an element from the children, as a change that Undo takes back.
        /// </summary>
        public void RemoveElement(UIElement element) {
            this.Children.Remove(element);
            this.Record(() => this.Children.Add(element));
        }

        /// <summary>
        /// Runs the given changes as one step, so that a single Undo takes them all back. Inside
        /// another Batch they join the outer step.
        /// </summary>
        public void Batch(Action changes) {
            if (this.batch != null) {
                changes();
                return;
            }
            this.batch = new List<Action>();
            try {
                changes();
            } finally {
                if (this.batch.Count > 0)
                    this.undoStack.Push(this.batch);
                this.batch = null;
            }
        }

        /// <summary>
        /// Takes back the latest step.
        /// </summary>
        /// <exception cref="InvalidOperationException">Nothing is left to undo.</exception>
        public void Undo() {
            // Stack.Pop throws InvalidOperationException on an empty stack.
            List<Action> step = this.undoStack.Pop();
            this.undoing = true;
            try {
                for (int i = step.Count - 1; i >= 0; i--)
                    step[i]();
            } finally {
                this.undoing = false;
            }
        }
        #endregion
        #region Private methods
        /// <summary>
        /// Keeps the action that takes back one change, as a step of its own or in the open batch.
        /// </summary>
        private void Record(Action undo) {
            if (this.undoing)
                return;
            if (this.batch != null)
                this.batch.Add(undo);
            else
                this.undoStack.Push(new List<Action> { undo });
        }

        /// <summary>
        /// Records every change of the strokes: drawn, erased, deleted, replaced or cleared.
        /// </summary>
        private void Strokes_StrokesChanged(object sender, StrokeCollectionChangedEventArgs e) {
            // The event's collections may wrap the caller's own, so they are copied.
            StrokeCollection added = new StrokeCollection(e.Added);
            StrokeCollection removed = new StrokeCollection(e.Removed);
            this.Record(() => {
                this.Strokes.Remove(added);
                this.Strokes.Add(removed);
            });
        }
        #endregion
    }
}
