/*
 * Provides an attached boolean property that, once set true on any element, installs handlers for
 * all TextBox instances so that a TextBox whose value is true selects all its text when it gets
 * focus. Because the property inherits, setting it on a panel or window enables the text boxes
 * inside it. The handlers are installed once and remain in place even if the value later becomes
 * false.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Fenbera.Applications.DrawAnywhere {
  /// <summary>
  /// This class should select all the text when the textbox gets focus
  /// </summary>
  public static class SelectAllOnFocus {
    public static readonly DependencyProperty IsEnabledProperty =
      DependencyProperty.RegisterAttached(
        name:"IsEnabled",
        propertyType:typeof(bool),
        ownerType:typeof(SelectAllOnFocus),
        defaultMetadata:new FrameworkPropertyMetadata(
          defaultValue:false,
          flags:FrameworkPropertyMetadataOptions.Inherits,
          propertyChangedCallback:new PropertyChangedCallback(OnIsEnabledChanged)
          )
        );

    public static readonly RoutedEvent IsEnabledChangedEvent = EventManager.RegisterRoutedEvent(
      "IsEnabledChanged",
      RoutingStrategy.Bubble,
      typeof(RoutedPropertyChangedEventHandler<bool>),
      typeof(SelectAllOnFocus)
      );

    public static void SetIsEnabled(DependencyObject dop, bool value) {
      dop.SetValue(IsEnabledProperty, value);
    }

    [
      AttachedPropertyBrowsableForType(typeof(TextBox)),
    AttachedPropertyBrowsableForType(typeof(Panel)),
    AttachedPropertyBrowsableForType(typeof(Window))
    ]
    public static bool GetIsEnabled(DependencyObject dop) {
      return (bool)dop.GetValue(IsEnabledProperty);
    }

    /// <summary>
    /// Only a change to true installs the handlers; a change to false needs no action here, because
    /// SelectAll checks each box's current value.
    /// </summary>
    private static void OnIsEnabledChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args) {
      if ((bool)args.NewValue)
        RegisterHandlers();
    }

    private static bool Registered = false;


    private static void RegisterHandlers() {
      // This flag stops the handlers from being added twice when several elements turn the
      // property on.
      if (Registered)
        return;

      EventManager.RegisterClassHandler(typeof(TextBox), UIElement.GotFocusEvent, new RoutedEventHandler(TextBox_GotFocus));
      EventManager.RegisterClassHandler(typeof(TextBox), UIElement.GotMouseCaptureEvent, new MouseEventHandler(TextBox_GotMouseCapture));
      Registered = true;
    }

    private static void SelectAll(TextBox textBox) {

      // Class handlers run for every TextBox, so this reads the box's possibly inherited value to
      // act only where it is enabled.
      if (!GetIsEnabled(textBox))
        return;

      textBox.SelectAll();
    }

    private static void TextBox_GotFocus(object sender, RoutedEventArgs e) {
      Console.WriteLine("Got focus...");
      SelectAll((TextBox)sender);
    }

    private static void TextBox_GotMouseCapture(object sender, MouseEventArgs e) {
      Console.WriteLine("Got mouse capture...");
    }
  }
}
