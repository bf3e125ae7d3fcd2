using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interactivity;
using ICSharpCode.AvalonEdit;

namespace Fluffy.Text.Behaviors
{
    /// <summary>
    /// Hands the loaded editor to Command, giving a view model the control itself.
    /// </summary>
    public class TextEditorInitializedBehavior : Behavior<TextEditor>
    {
        public static readonly DependencyProperty CommandProperty =
            DependencyProperty.Register("Command", typeof(ICommand), typeof(TextEditorInitializedBehavior));

        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.Loaded += OnInitialized;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            AssociatedObject.Loaded -= OnInitialized;
        }

        /// <summary>
        /// Loaded can fire again whenever the editor re-enters the visual tree, so Command may run
        /// more than once.
        /// </summary>
        private void OnInitialized(object sender, EventArgs e)
        {
            if (Command != null)
                Command.Execute(AssociatedObject);
        }
    }
}
