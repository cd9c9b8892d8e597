using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Dalteren.transactions.UI.WinUI.CustomControl
{
    /// <summary>
    /// Shows the steps of a wizard and the current one
    /// </summary>
    public class WizardProgressBar : ItemsControl
    {
        /// <summary>
        /// Identified the CurrentStep dependency property
        /// </summary>
        public static DependencyProperty CurrentStepProperty =
            DependencyProperty.Register("CurrentStep", typeof(int), typeof(WizardProgressBar),
                new FrameworkPropertyMetadata(0, null, CoerceProgress));
        

        /// <summary>
        /// Keeps the progress between zero and
        /// the number of steps.
        /// </summary>
        private static object CoerceProgress(DependencyObject target, object value)
        {
            // Clamps to the range 0 to Items.Count, where Count means every step is done. With 4
            // steps, 7 becomes 4 and -1 becomes 0. The value is coerced only when CurrentStep is
            // set, not when Items change.
            WizardProgressBar pb = (WizardProgressBar)target;
            int step = (int)value;

            if (step < 0)
                step = 0;
            else if (step > pb.Items.Count)
                step = pb.Items.Count;

            return step;
        }

        /// <summary>
        /// Static constructor, ensures that DefaultStyleKeyProperty is overridden
        /// </summary>
        static WizardProgressBar()
        {
            // Without this override the control would use the plain ItemsControl style instead of
            // its own.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(WizardProgressBar), new FrameworkPropertyMetadata(typeof(WizardProgressBar)));
        }

        /// <summary>
        /// CTOR
        /// </summary>
        public WizardProgressBar()
            : base()
        {
        }

        /// <summary>
        /// Gets/Sets the Progress
        /// </summary>
        public int CurrentStep
        {
            get { return (int)GetValue(CurrentStepProperty); }
            set { SetValue(CurrentStepProperty, value); }
        }

    }
}
