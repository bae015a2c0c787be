/*
 * Shows a line of text that either scrolls across the control as an endless marquee or, when
 * ScrollOnlyIfTextTooBig is set, stays at the left edge and slides only far enough to reveal text
 * that is wider than the control. It does not react to change events. Instead, a 20 ms
 * DispatcherTimer polls the text, both widths and the settings, compares them with the values it
 * last applied, and rebuilds one reused DoubleAnimation on the TranslateTransform when any of them
 * differ. ResetText sets the start position and visibility for each mode. The animation's
 * Completed handler forces the next tick to rebuild, which is how one-shot scrolls repeat.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;

namespace COMMUNITY_Controls
{
    /// <summary> Interaction logic for UCHorizontalScroller.xaml </summary>
    public partial class UCHorizontalScroller : UserControl
    {
        #region "Properties"

        /// <summary>
        /// Registered with an empty-string default. The CLR setter also copies the value into
        /// _Text, but WPF bindings and XAML set the dependency property directly and bypass this
        /// setter.
        /// </summary>
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(UCHorizontalScroller), new PropertyMetadata(""));
        public string Text
        {
            get { return (string)this.GetValue(UCHorizontalScroller.TextProperty); }
            set
            {
                if (this.Text != value)
                {
                    this._Text = value;
                    this.SetValue(UCHorizontalScroller.TextProperty, value);
                }
            }
        }

        /// <summary>
        /// Seconds taken per 200 pixels of travel, as used by the MovementTime formula in
        /// MYtimer_Tick. These settings are plain fields with no change notification, so the
        /// polling timer notices a new value on its next tick and rebuilds the animation.
        /// </summary>
        public double Delay
        {
            get { return this._Delay; }
            set
            {
                if (this._Delay != value)
                {
                    this._Delay = value;
                }
            }
        }

        /// <summary>
        /// Seconds the animation waits before it starts moving, applied as its BeginTime. The
        /// default is 6.
        /// </summary>
        public double ScrollBeginDelay
        {
            get { return this._ScrollBeginDelay; }
            set
            {
                if (this._ScrollBeginDelay != value)
                {
                    this._ScrollBeginDelay = value;
                }
            }
        }

        public bool ScrollAutoReverse
        {
            get { return this._ScrollAutoReverse; }
            set
            {
                if (this._ScrollAutoReverse != value)
                {
                    this._ScrollAutoReverse = value;
                }
            }
        }

        /// <summary>
        /// When true, text that fits stays still at the left edge. When false, the text always
        /// scrolls in from the right.
        /// </summary>
        public bool ScrollOnlyIfTextTooBig
        {
            get { return this._ScrollOnlyIfTextTooBig; }
            set
            {
                if (this._ScrollOnlyIfTextTooBig != value)
                {
                    this._ScrollOnlyIfTextTooBig = value;
                }
            }
        }

        #endregion

        #region "Fields"

        /// <summary>
        /// Polls every 20 ms. It is started in the constructor and again on Loaded, and stopped on
        /// Unloaded.
        /// </summary>
        private readonly DispatcherTimer MYtimer = new DispatcherTimer();
        /// <summary>
        /// A single animation object that is reconfigured and begun again on each rebuild.
        /// </summary>
        private readonly DoubleAnimation animText = new DoubleAnimation();
        private string _Text = "";
        private string _ActiveText = "";
        private double _Delay = 1;
        private double _ScrollBeginDelay = 6;
        private bool _ScrollAutoReverse;
        private bool _ScrollOnlyIfTextTooBig;

        /// <summary>
        /// Snapshot of the values the running animation was built from. On any tick where these
        /// differ from the live values, the animation is rebuilt.
        /// </summary>
        private bool _ActiveScrollAutoReverse;
        private bool _ActiveScrollOnlyIfTextTooBig;
        private double _ActiveDelay;
        private double _ActiveScrollBeginDelay;
        private double _ControlWidth;
        private double _TextWidth;

        #endregion

        #region "Methods"

        public UCHorizontalScroller()
        {
            this.InitializeComponent();

            this.MYtimer.Tick += this.MYtimer_Tick;
            this.animText.Completed += this.ANIMtext_Completed;
            // No layout has run yet, so ActualWidth is still 0. In marquee mode this only hides
            // the text until the first tick positions it.
            this.ResetText();
            this.MYtimer.Interval = TimeSpan.FromMilliseconds(20);
            this.MYtimer.Start();
        }

        /// <summary>
        /// The running timer holds the control through the dispatcher, so it only runs while the
        /// control is in the tree.
        /// </summary>
        private void HorizontalScroller_Loaded(object sender, RoutedEventArgs e)
        {
            this.MYtimer.Start();
        }

        private void HorizontalScroller_Unloaded(object sender, RoutedEventArgs e)
        {
            this.MYtimer.Stop();
        }

        /// <summary>
        /// Puts the text at its mode's starting point. With ScrollOnlyIfTextTooBig it sits at the
        /// left edge and is visible. In marquee mode it sits at the right edge and is hidden, so it
        /// does not show in place before the animation takes over.
        /// </summary>
        private void ResetText()
        {
            if (this.ScrollOnlyIfTextTooBig)
            {
                this.TextToScrollPosition.X = 0;
                this.TextToScroll.Visibility = Visibility.Visible;
            }
            else
            {
                this.TextToScrollPosition.X = this.ActualWidth;
                this.TextToScroll.Visibility = Visibility.Hidden;
            }
        }

        private void MYtimer_Tick(object sender, EventArgs e)
        {
            // Rebuilds only when the content is loaded, something differs from the snapshot, and
            // the text has been measured. A zero text width leaves the snapshot untouched, so a
            // later tick tries again.
            if (this._contentLoaded
                && (this._ActiveText != this.TextToScroll.Text
                || this._ControlWidth != this.ActualWidth
                || this._TextWidth != this.TextToScroll.ActualWidth
                || this._ActiveScrollAutoReverse != this.ScrollAutoReverse
                || this._ActiveScrollOnlyIfTextTooBig != this.ScrollOnlyIfTextTooBig
                || this._ActiveScrollBeginDelay != this.ScrollBeginDelay
                || this._ActiveDelay != this.Delay)
                && this.TextToScroll.ActualWidth != 0)
            {
                double MovementTime;
                double MovementWidth;
                double From;
                double To;
                bool shouldAnimate = false;

                // Repositions only on a text or mode change. A change in width or timing keeps the
                // current base position.
                if (this._ActiveScrollOnlyIfTextTooBig != this.ScrollOnlyIfTextTooBig || this._ActiveText != this.TextToScroll.Text)
                {
                    this.ResetText();
                }

                if (this.ScrollOnlyIfTextTooBig)
                {
                    From = 0;
                    To = 0;
                    if (this.TextToScroll.ActualWidth > this.ActualWidth)
                    {
                        // Example: with the control 400 wide and the text 600 wide, To is -200,
                        // which lines the right end of the text up with the control's right edge.
                        To = this.ActualWidth - this.TextToScroll.ActualWidth;
                        shouldAnimate = true;
                    }
                }
                else
                {
                    // Marquee mode: with the same widths, the text travels from 400 to -600, which
                    // is 1000 pixels in all.
                    From = this.ActualWidth;
                    To = this.TextToScroll.ActualWidth * -1;
                }

                MovementWidth = (From - To);

                // Travel divided by 200, times Delay. With Delay 1, the 1000 px marquee takes 5 s
                // and the 200 px overflow takes 1 s.
                MovementTime = this.Delay * (5 * (MovementWidth / 1000));
                // Removes any running animation so X falls back to its base value. When the text
                // now fits, this is what stops the movement, because no new animation is started.
                this.TextToScrollPosition.BeginAnimation(TranslateTransform.XProperty, null);

                if (!this.ScrollOnlyIfTextTooBig || (this.ScrollOnlyIfTextTooBig && shouldAnimate))
                {
                    this.animText.From = From;
                    this.animText.To = To;
                    this.animText.BeginTime = TimeSpan.FromSeconds(this.ScrollBeginDelay);
                    this.animText.Duration = TimeSpan.FromSeconds(MovementTime);
                    this.animText.AutoReverse = this.ScrollAutoReverse;
                    if (!this.ScrollOnlyIfTextTooBig)
                    {
                        // A Forever animation never raises Completed, so the marquee runs until a
                        // change triggers a rebuild.
                        this.animText.RepeatBehavior = RepeatBehavior.Forever;
                    }
                    else
                    {
                        // Plays one pass, or there and back if AutoReverse is set. On completion,
                        // ANIMtext_Completed forces a rebuild, which waits ScrollBeginDelay again,
                        // so there is a pause between passes.
                        this.animText.RepeatBehavior = new RepeatBehavior(1);
                    }

                    this.TextToScrollPosition.BeginAnimation(TranslateTransform.XProperty, this.animText);
                    // Reveals the text that ResetText hid in marquee mode, now that the animation
                    // controls its position.
                    if (this.TextToScroll.Visibility != Visibility.Visible)
                    {
                        this.TextToScroll.Visibility = Visibility.Visible;
                    }
                }

                //------------> SET LISCENER VALUE
                this._ActiveText = this.TextToScroll.Text;
                // Storing the applied values keeps later ticks idle until something changes.
                this._ActiveScrollAutoReverse = this.ScrollAutoReverse;
                this._ActiveScrollOnlyIfTextTooBig = this.ScrollOnlyIfTextTooBig;
                this._ControlWidth = this.ActualWidth;
                this._TextWidth = this.TextToScroll.ActualWidth;
                this._ActiveDelay = this.Delay;
                this._ActiveScrollBeginDelay = this.ScrollBeginDelay;
            }
        }

        /// <summary>
        /// Runs on a binding data transfer. It stops the animation and resets the start position at
        /// once. The next tick rebuilds because the shown text no longer matches _ActiveText.
        /// </summary>
        private void ScrollText_Updated(object sender, DataTransferEventArgs e)
        {
            this.TextToScrollPosition.BeginAnimation(TranslateTransform.XProperty, null);
            this.ResetText();
        }

        private void ANIMtext_Completed(object sender, EventArgs e)
        {
            // Null never equals the shown text, so the next tick resets the position and restarts
            // the scroll.
            this._ActiveText = null;
        }

        #endregion
    }
}
