/*
 * Tracks whether an Entry holds text other than white space. IsValid is worked out once on attach
 * and again on each change through the virtual Validate, which subclasses such as the e-mail check
 * replace.
 */
using Xamarin.Forms;

namespace FinanceManager.Helpers
{
    /// <summary>
    /// Valid while the entry holds text other than white space; IsValid follows every text change.
    /// </summary>
    public class RequireValidatorBehavior : Behavior<Entry>
    {
        public bool IsValid { get; private set; }

        protected override void OnAttachedTo(Entry bindable)
        {
            base.OnAttachedTo(bindable);
            // Checked on attach so that text already in the Entry counts before any typing; an
            // empty Entry starts invalid.
            IsValid = Validate(bindable.Text);
            bindable.TextChanged += OnTextChanged;
        }

        protected override void OnDetachingFrom(Entry bindable)
        {
            bindable.TextChanged -= OnTextChanged;
            base.OnDetachingFrom(bindable);
        }

        void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            IsValid = Validate(e.NewTextValue);
        }

        /// <summary>
        /// Null, empty and white-space-only text are all invalid.
        /// </summary>
        protected virtual bool Validate(string text)
        {
            return !string.IsNullOrWhiteSpace(text);
        }
    }
}
