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
            DependencyProperty.Register("Command", typeof(ICommand), typeof(TextEditorInitializedBehavior), new PropertyMetadata(OnCommandChanged));

        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        /// <summary>
        /// A document of the same type reuses the loaded editor with a new DataContext, and Loaded
        /// does not fire then, so the editor is handed to the new Command here.
        /// </summary>
        private static void OnCommandChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var behavior = (TextEditorInitializedBehavior)d;
            if (behavior.AssociatedObject != null && behavior.AssociatedObject.IsLoaded)
                behavior.OnInitialized(behavior.AssociatedObject, EventArgs.Empty);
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
