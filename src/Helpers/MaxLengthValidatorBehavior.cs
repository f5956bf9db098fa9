/*
 * Keeps an Entry's text at no more than MaxLength characters by writing back the first MaxLength
 * characters whenever a text change makes it longer. The default of int.MaxValue leaves the text
 * unlimited until MaxLength is set.
 */
using Xamarin.Forms;

namespace FinanceManager.Helpers
{
    /// <summary>
    /// Cuts the entry's text back to MaxLength characters as soon as it grows past it.
    /// </summary>
    public class MaxLengthValidatorBehavior : Behavior<Entry>
    {
        public static readonly BindableProperty MaxLengthProperty =
            BindableProperty.Create(nameof(MaxLength), typeof(int), typeof(MaxLengthValidatorBehavior), int.MaxValue);

        public int MaxLength
        {
            get { return (int)GetValue(MaxLengthProperty); }
            set { SetValue(MaxLengthProperty, value); }
        }

        protected override void OnAttachedTo(Entry bindable)
        {
            base.OnAttachedTo(bindable);
            bindable.TextChanged += OnTextChanged;
        }

        protected override void OnDetachingFrom(Entry bindable)
        {
            // Unhooked before the base call so the handler stops running for an Entry the behavior
            // no longer belongs to.
            bindable.TextChanged -= OnTextChanged;
            base.OnDetachingFrom(bindable);
        }

        void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            // MaxLength 5 and a paste of "abcdefg" leave "abcde". Writing Text raises TextChanged
            // again, but the length now equals MaxLength, so the check fails and there is no loop.
            // A negative MaxLength would make Substring throw.
            if (e.NewTextValue != null && e.NewTextValue.Length > MaxLength)
            {
                ((Entry)sender).Text = e.NewTextValue.Substring(0, MaxLength);
            }
        }
    }
}
