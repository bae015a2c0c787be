/*
 * Wraps a MediaElement named Media that loops its video, and substitutes a fallback Uri when
 * Source names a local file that does not exist. Source and IsMuted are dependency properties,
 * while NotFoundSource and Stretch are plain properties, and Stretch is pushed straight to the
 * MediaElement. When playback ends, the position is rewound and play is requested again. Unloading
 * the control forces a garbage collection.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace COMMUNITY_Controls
{
    /// <summary> Interaction logic for UCVideo.xaml </summary>
    public partial class UCVideo : ContentControl
    {
        #region "Properties"

        public static readonly DependencyProperty SourceProperty = DependencyProperty.Register("Source", typeof(Uri), typeof(UCVideo));
        public Uri Source
        {
            get { return (Uri)this.GetValue(UCVideo.SourceProperty); }
            set
            {
                if (this.Source != value)
                {
                    this._Source = value;
                    // A file path that does not exist switches to NotFoundSource, which the inner
                    // MediaElement picks up through its binding. A null or relative Uri has no
                    // local path to check and is passed on as it is.
                    if (this._Source == null || !this._Source.IsAbsoluteUri || File.Exists(this._Source.LocalPath))
                    {
                        this.SetValue(UCVideo.SourceProperty, this._Source);
                    }
                    else
                    {
                        this.SetValue(UCVideo.SourceProperty, this._NotFoundSource);
                    }
                }
            }
        }

        /// <summary>
        /// This value is read only at the moment Source is assigned, so it must be set before
        /// Source. Changing it later does not replace a source that was already substituted.
        /// </summary>
        public Uri NotFoundSource
        {
            get { return this._NotFoundSource; }
            set
            {
                if (this._NotFoundSource != value)
                {
                    this._NotFoundSource = value;
                }
            }
        }

        /// <summary>
        /// The backing field starts at Stretch.None, so assigning None first never reaches Media,
        /// and the MediaElement keeps its own setting.
        /// </summary>
        public Stretch Stretch
        {
            get { return this._Stretch; }
            set
            {
                if (this._Stretch != value)
                {
                    this._Stretch = value;
                    this.Media.Stretch = value;
                }
            }
        }

        public static readonly DependencyProperty IsMutedProperty = DependencyProperty.Register("IsMuted", typeof(bool), typeof(UCVideo));
        public bool IsMuted
        {
            get { return (bool)this.GetValue(UCVideo.IsMutedProperty); }
            set
            {
                if (this.IsMuted != value)
                {
                    this._IsMuted = value;
                    this.SetValue(UCVideo.IsMutedProperty, value);
                }
            }
        }
        #endregion

        #region "Fields"
        private Uri _Source;
        private Uri _NotFoundSource;
        private System.Windows.Media.Stretch _Stretch;
        private bool _IsMuted;
        #endregion
        #region "Methods"
        public UCVideo()
        {
            this.InitializeComponent();
        }

        private void Media_MediaEnded(object sender, RoutedEventArgs e)
        {
            // Rewinds to 1 ms and requests Play, so the video loops after each ending.
            this.Media.Position = TimeSpan.FromMilliseconds(1);

            this.Media.LoadedBehavior = System.Windows.Controls.MediaState.Play;
        }

        private void VideoControl_Loaded(object sender, RoutedEventArgs e)
        {

        }

        private void VideoControl_Unloaded(object sender, RoutedEventArgs e)
        {
            // Runs a blocking full collection, then blocks the UI thread until pending finalizers
            // have run.
            GC.Collect();
            GC.WaitForPendingFinalizers();
        }
        #endregion
    }
}
