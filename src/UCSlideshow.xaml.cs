using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace COMMUNITY_Controls
{
    /// <summary>
    /// A customizable slideshow of images or animations (gifs).    
    /// </summary>
    public partial class UCSlideshow : UserControl, System.ComponentModel.INotifyPropertyChanged
    {
        #region "Dependancy Properties"
        /// <summary>
        /// These dependency properties are read back through the hidden TextBox and TextBlock
        /// bindings in the XAML, which turn value changes into events on this control.
        /// </summary>
        public static readonly DependencyProperty KeyPressValueProperty =
            DependencyProperty.Register("KeyPressValue", typeof(string),
            typeof(UCSlideshow));
        public static readonly DependencyProperty PlatformNameProperty =
            DependencyProperty.Register("PlatformName", typeof(string),
            typeof(UCSlideshow));
        public static readonly DependencyProperty SelectedItemValueProperty =
            DependencyProperty.Register("SelectedItemValue", typeof(string),
            typeof(UCSlideshow));
        public static readonly DependencyProperty PassthruSelectedSlideshowMediaFileProperty =
            DependencyProperty.Register("PassthruSelectedSlideshowMediaFile", typeof(string),
            typeof(UCSlideshow));
        public static readonly DependencyProperty PassthruActiveSlideshowMediaFileProperty =
            DependencyProperty.Register("PassthruActiveSlideshowMediaFile", typeof(string),
            typeof(UCSlideshow));

        #endregion

        #region "Properties"

        /// <summary>
        /// Triggers the change to the next file
        /// KeyPress:  This triggers a change to the next file when the keypress value has been altered
        /// Delay:  This triggers a change to the next file based off the delay set in Svg:Delay
        /// SelectedItem:  This triggers a change to the next file when the Content of the <UCListview>UCListview>
        /// </summary>
        public enum FileSelectionVia
        {
            KeyPress = 0,
            Delay = 1,
            SelectedItem = 2
        }

        /// <summary>
        /// The Sequential method gets the list of files and gets them in sequential order
        /// The Random method gets the list of files and picks a random one each time
        /// </summary>
        public enum SelectionMethod_enum
        {
            Sequential = 0,
            Random = 1
        }

        private double _SlideshowBeginDelay = 0.0;
        /// <summary>
        /// The number of seconds before the initial signal is given to begin the slideshow
        /// This can be useful in Tournament Mode, so that the first media file, wont be the
        /// selected file
        /// The default is: 0.0
        /// </summary>
        /// <value>
        /// Type = Double
        /// </value>
        public double SlideshowBeginDelay
        {
            get { return _SlideshowBeginDelay; }
            set
            {
                if (_SlideshowBeginDelay != value)
                {
                    _SlideshowBeginDelay = value;
                    this.NotifyPropertyChanged("SlideshowBeginDelay");
                }
            }
        }

        private double _Delay = 0.0;

        /// <summary>
        /// The delay time in seconds between image changes when the C:SlideShow is set
        /// to Delay
        /// Min Value is: 0.5
        /// </summary>
        /// <value>
        /// Type = Double
        /// </value>
        public double Delay
        {
            get { return _Delay; }
            set
            {
                if (_Delay != value)
                {
                    // The 0.5 second minimum applies only when Delay is the trigger at the moment
                    // of setting. A Delay set before the trigger changes keeps its smaller value.
                    if (FileSelectionTriggeredBy == FileSelectionVia.Delay && value < 0.5)
                    {
                        value = 0.5;
                    }
                    _Delay = value;
                    this.NotifyPropertyChanged("Delay");
                }
            }
        }

        private SelectionMethod_enum _SelectionMethod =
            SelectionMethod_enum.Sequential;

        /// <summary>
        /// Sets the method of injestion of Files.  Files can be injested 
        /// Sequential or Randomly
        /// The default is:  Sequential
        /// </summary>
        public SelectionMethod_enum SelectionMethod
        {
            get { return _SelectionMethod; }
            set
            {
                if (_SelectionMethod != value)
                {
                    _SelectionMethod = value;
                    this.NotifyPropertyChanged("SelectionMethod");
                }
            }
        }

        private FileSelectionVia _FileSelectionTriggeredBy = FileSelectionVia.Delay;

        /// <summary>
        /// Triggers the change to the next file
        /// KeyPress:  This triggers a change to the next file when the keypress value has been altered
        /// Delay:  This triggers a change to the next file based off the delay set in Svg:Delay
        /// SelectedItem:  This triggers a change to the next file when the Content of the <UCListview>UCListview>
        /// The default is:  Delay
        /// </summary>
        public FileSelectionVia FileSelectionTriggeredBy
        {
            get
            {
                return _FileSelectionTriggeredBy;
            }
            set
            {
                if (_FileSelectionTriggeredBy != value)
                {
                    _FileSelectionTriggeredBy = value;
                    this.NotifyPropertyChanged("FileSelectionTriggeredBy");
                    // _contentLoaded is set by InitializeComponent, so switching triggers after
                    // construction rebuilds the file list and restarts the selection.
                    if (_contentLoaded == true)
                    {
                        this.PresentInitialSelection();
                    }
                }
            }
        }

        private string _MediaFolder = "";

        /// <summary>
        /// The folder to pull media from
        /// </summary>
        public string MediaFolder
        {
            get { return _MediaFolder; }
            set
            {
                if (_MediaFolder != value)
                {
                    _MediaFolder = value;
                    this.NotifyPropertyChanged("MediaFolder");
                }
            }
        }

        private string _MediaTypes = "";

        /// <summary>
        /// List of media types to include in the slideshow
        /// This field is if formed with a list of file extensions
        /// Example: .PNG.JPEG.BMP.GIF.JPG"
        /// </summary>s
        public string MediaTypes
        {
            get { return _MediaTypes; }
            set
            {
                if (_MediaTypes != value)
                {
                    _MediaTypes = value;
                    this.NotifyPropertyChanged("MediaTypes");
                }
            }
        }

        private bool _RememberSelectedFile = false;

        /// <summary>
        /// true - means it will record the selected file in local directory.  The name of the file
        /// is determined by RememberSelectedFileUsingKeyValue.  For example:
        /// 
        /// For example.  You want the C:Slideshow remember the last selected game, that is displayed on the
        /// C:ListView.  To do this, set RememberSelectedFile to true.  And key on a keyvalue, this might be:
        /// <UCValue Startkey="SYSTEM" REFKEY="currentlygameselected" EndKey="Content" />
        /// 
        /// The C:Slideshow will create a temp file, in the local directory, called currentlygameselected.txt.  If
        /// C:Slideshow is rebuilt, it will initialize to the last selected file in <UCListview>UCListview>.
        ///
        /// This is only active when the FileSelectionTriggeredBy = SelectedItem
        /// This is inactive when the Passthru = true
        /// The default is: false
        /// </summary>
        public bool RememberSelectedFile
        {
            get { return _RememberSelectedFile; }
            set
            {
                if (_RememberSelectedFile != value)
                {
                    _RememberSelectedFile = value;
                    this.NotifyPropertyChanged("RememberSelectedFile");
                }
            }
        }

        private string _RememberSelectedFileUsingKeyValue = "";

        /// <summary>
        /// C:Slideshow can remember the content of the item selected.
        /// To do this, make sure you are feeding it one of the WideGameViewer_Array.xml with the RememberSelectedFile
        /// set to true and RememberSelectedFileUsingKeyValue set to SELECTEDGAME.  This will result in a file with the
        /// SELECTEDGAME content name being stored in the //Module/temp/ folder.  An example might be RememberSelectedFilesUsingKeyValue.txt
        /// It will contain the name of the graphic, along with the prefix of the folder.  It will not contain the extention.  An example 
        /// might be: //Module/Images/RememberSelectedFilesUsingKeyValue-01.jpg.  RememberSelectedFilesUsingKeyValue.txt would contain:
        /// RememberSelectedFilesUsingKeyValue-01
        /// 
        /// CAUTION.  This will overwrite the contents of one of the temp files.
        /// And key on a keyvalue, this might be:
        /// <UCValue Startkey="SYSTEM" REFKEY="currentlygameselected" EndKey="Content" />
        /// Then the C:Slideshow will create a temp file, in the local directory, called currentlygameselected.txt.  If
        /// C:Slideshow is rebuilt, it will initialize to the last selected file in <UCListview>UCListview>.
        /// </summary>
        public string RememberSelectedFileUsingKeyValue
        {
            get { return _RememberSelectedFileUsingKeyValue; }
            set
            {
                if (_RememberSelectedFileUsingKeyValue != value)
                {
                    _RememberSelectedFileUsingKeyValue = value;
                    this.NotifyPropertyChanged("RememberSelectedFileUsingKeyValue");
                }
            }
        }

        private bool _Passthru = false;

        /// <summary>
        /// Defaults to false.  This basically disables C:SlideShow's ability to determine the next image to
        /// display.  Instead, the developer will need to provide both PassthruSelectedSlideshowMediaFile and
        /// PassthruActiveSlideshowMediaFile text.  This acts as the externally driven drivers to determine the
        /// image source files that the C:SlideShow Control will work with
        /// </summary>
        public bool Passthru
        {
            get { return _Passthru; }
            set
            {
                if (_Passthru != value)
                {
                    _Passthru = value;
                    this.NotifyPropertyChanged("Passthru");
                }
            }
        }

        /// <summary>
        /// The name of the currently being displayed file.  This might be used by other objects
        /// elsewhere to sense what image is being displayed
        /// it also allows other objects to tell C:slideshow what ACTIVE media file to display
        /// </summary>
        private string _ActiveSlideshowMediaFile = "";
        /// <summary>
        /// Sequence: SelectedSlideshowMediaFile is set first, and Mytimeractive copies it here half
        /// a second later.
        /// </summary>
        public string ActiveSlideshowMediaFile
        {
            get
            {
                return _ActiveSlideshowMediaFile;
            }
            set
            {
                if (_ActiveSlideshowMediaFile != value)
                {
                    _ActiveSlideshowMediaFile = value;
                    this.NotifyPropertyChanged("ActiveSlideshowMediaFile");
                }
            }
        }

        /// <summary>
        /// The selected media file to be displayed.  This value will reside in buffer
        /// until it is selected to be displayed, by a decision elsewhere in the logic of the
        /// user control.  This might be used by other objects elsewhere to acquire what file
        /// is queued up
        /// it also allows other objects to tell C:slideshow what SELECTED media file to display
        /// </summary>
        private string _SelectedSlideshowMediaFile = "";
        public string SelectedSlideshowMediaFile
        {
            get
            {
                return _SelectedSlideshowMediaFile;
            }
            set
            {
                if (_SelectedSlideshowMediaFile != value)
                {
                    _SelectedSlideshowMediaFile = value;
                    this.NotifyPropertyChanged("SelectedSlideshowMediaFile");
                }
            }
        }

        /// <summary>
        /// Used in conjuction with Passthru = True
        /// This is the selected image that is queued up in the slideshow
        /// Unlike SelectedImageUri
        /// </summary>
        private string _PassthruSelectedSlideshowMediaFile = "";
        public string PassthruSelectedSlideshowMediaFile
        {
            get { return this.GetValue(UCSlideshow.PassthruSelectedSlideshowMediaFileProperty) as String; }
            set { this.SetValue(UCSlideshow.PassthruSelectedSlideshowMediaFileProperty, value); }
        }

        /// <summary>
        /// Used in conjuction with Passthru = True
        /// This is the current image that is displaying in the slideshow
        /// Unlike ActiveImageUri
        /// </summary>
        private string _PassthruActiveSlideshowMediaFile = "";
        public string PassthruActiveSlideshowMediaFile
        {
            get { return this.GetValue(UCSlideshow.PassthruActiveSlideshowMediaFileProperty) as String; }
            set { this.SetValue(UCSlideshow.PassthruActiveSlideshowMediaFileProperty, value); }
        }

        /// <summary>
        /// This variable is not exposed in the interface.  It is used for internal
        /// use only
        /// </summary>
        private string PassthruSelectedSlideshowMediaFile_InternalProperty = "";
        /// <summary>
        /// These hold the last passthru text already applied, so that repeated binding updates with
        /// the same text are ignored.
        /// </summary>
        private string PassthruActiveSlideshowMediaFile_InternalProperty = "";
        private readonly DispatcherTimer MYtimer = new DispatcherTimer();
        private readonly DispatcherTimer Mytimeractive = new DispatcherTimer();
        private readonly DispatcherTimer SavedFileChangedTimer = new DispatcherTimer();

        #endregion

        #region " UCSlideshow_Methods"
        private readonly List<string> LSTmediafiles = new List<string>();

        private readonly string TempPath = System.IO.Path.GetTempPath();
        /// <summary>
        /// -1 means no file is chosen. Sequential advancing adds 1 before use, so -1 makes the next
        /// file index 0.
        /// </summary>
        private int CurrentIDX = -1;
        private bool Firsttime = true;
        private string LastModifiedDateTime = "";

        public UCSlideshow()
        {
            this.InitializeComponent();
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        protected void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// The Control routine _Initialized is called when the control
        /// has completed initialize
        /// </summary>
        private void Slideshow_Initialized(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// The Control routine _Loaded is called when the control
        /// has completed loading
        /// All Initialization and allocation occurs in this state
        /// </summary>
        private void Slideshow_Loaded(object sender, RoutedEventArgs e)
        {
            this.AddPrimaryHandlers();
            this.Slideshow_RecoverSavedFile();
            this.PresentInitialSelection();
        }

        /// <summary>
        /// Add our events
        /// </summary>
        bool UserControlLoaded = false;
        /// <summary>
        /// Stays false until BuildFileList first runs; the tick and change handlers do nothing
        /// before that.
        /// </summary>
        bool FileListBuilt = false;
        /// <summary>
        /// Indexes already shown in Random mode. The array is cleared once every file has been
        /// used, or when a free index is not found.
        /// </summary>
        private int[] aryFilesUsed;
        private bool iamvisible;
        private bool HandlersAdded = false;
        private bool DispatchHandlerAdded = false;
        /// <summary>
        /// Every step is guarded by a flag so that repeated Loaded events do not attach handlers
        /// twice. Settings are read only on the first call, so the trigger, Delay and
        /// RememberSelectedFile must be set before the control loads.
        /// </summary>
        private void AddPrimaryHandlers()
        {
            // Link the notebuint_Application routine to the system events
            if (DispatchHandlerAdded == false)
            {
                // we are closing the program
                this.Dispatcher.ShutdownStarted += Dispatcher_ShutdownStarted;
                DispatchHandlerAdded = true;
            }

            if (HandlersAdded == false && Passthru == false)
            {
                // MYtimer gets its Tick handler only in Delay mode with a positive Delay, yet
                // other paths still start it; in those cases it runs without advancing.
                if (FileSelectionTriggeredBy == FileSelectionVia.Delay && Delay > 0.0)
                {
                    MYtimer.Tick += new EventHandler(this.MYtimer_Tick);
                    MYtimer.IsEnabled = false;
                    MYtimer.Stop();
                    // A placeholder interval; every start path sets the real interval first.
                    MYtimer.Interval = TimeSpan.FromSeconds(0.000001);
                }

                Mytimeractive.Tick += new EventHandler(this.Mytimeractive_Tick);
                Mytimeractive.Stop();
                Mytimeractive.Interval = TimeSpan.FromSeconds(0.5);

                if (RememberSelectedFile == true)
                {
                    SavedFileChangedTimer.Tick += new EventHandler(SavedFileChangedTimer_Tick);
                    SavedFileChangedTimer.Stop();
                    // Polls the remember file on every dispatcher pass, so that a change written
                    // by another instance is picked up. Only the file's write time is read on each
                    // tick.
                    SavedFileChangedTimer.Interval = TimeSpan.FromTicks(1);
                    SavedFileChangedTimer.Start();
                }
                HandlersAdded = true;
            }
        }

        /// <summary>
        /// Remove our events
        /// </summary>
        private void RemovePrimaryHandlers()
        {
            if (DispatchHandlerAdded == true)
            {
                // we are closing the program
                this.Dispatcher.ShutdownStarted -= Dispatcher_ShutdownStarted;
                DispatchHandlerAdded = false;
            }

            if (HandlersAdded == true)
            {
                MYtimer.Stop();
                Mytimeractive.Stop();
                SavedFileChangedTimer.Stop();
                MYtimer.Tick -= new EventHandler(this.MYtimer_Tick);
                Mytimeractive.Tick -= new EventHandler(this.Mytimeractive_Tick);
                SavedFileChangedTimer.Tick -= new EventHandler(SavedFileChangedTimer_Tick);

                HandlersAdded = false;
            }
        }

        /// <summary>
        /// Reloads the remembered file and restarts the slideshow only when the recovered selection
        /// differs from the current one.
        /// </summary>
        private void CheckForSavedImageUpdate()
        {
            if (RememberSelectedFile == true)
            {
                if (string.IsNullOrEmpty(RememberSelectedFileUsingKeyValue) == false)
                {
                    if (Passthru == false)
                    {
                        string hold = this.SelectedSlideshowMediaFile;
                        this.Slideshow_RecoverSavedFile();
                        if (SelectedSlideshowMediaFile != hold)
                        {
                            this.PresentInitialSelection();
                        }
                    }
                }
            }
        }
        private void SavedFileChangedTimer_Tick(object sender, EventArgs e)
        {
            CheckForSavedImageUpdate();
        }

        /// <summary>
        /// This is called when the control is destroyed, or the user exits
        /// the program
        /// </summary>
        private void Slideshow_Unloaded(object sender, RoutedEventArgs e)
        {
            //// Say goodbye
            iamvisible = false;

            //// Your cleanup code goes here
            SaveAndCleanup();
        }

        private void Dispatcher_ShutdownStarted(object sender, EventArgs e)
        {
            //// say goodbye
            iamvisible = false;

            //// Your cleanup code goes here
            SaveAndCleanup();
        }

        private void SaveAndCleanup()
        {
            //// Stop the timers
            MYtimer.Stop();
            Mytimeractive.Stop();

            //// Save the Last selected file
            this.SaveActiveSelection();

            //// remove all handlers
            this.RemovePrimaryHandlers();
            // Forces a collection after the timers and handlers are released.
            GC.Collect();
        }

        /// <summary>
        /// The remember file lives in the user's temp folder as "&lt;key&gt;.txt". Only its file
        /// name is kept and joined to the current media folder, so a saved path from another folder
        /// still maps here.
        /// </summary>
        private void Slideshow_RecoverSavedFile()
        {
            // see if we need to recover a saved file
            string retval = "";
            if (RememberSelectedFile == true)
            {
                if (string.IsNullOrEmpty(RememberSelectedFileUsingKeyValue) == false)
                {
                    if ((Passthru == false))
                    {
                        // make a record file of the current selection
                        string RememberedFile = this.TempPath +
                        RememberSelectedFileUsingKeyValue + ".txt";

                        if (File.Exists(RememberedFile) == true)
                        {
                            string hold = File.GetLastWriteTime(RememberedFile).ToString();
                            // Compares the write time as text, so the file is read again only
                            // after it has been rewritten since the last read.
                            if (hold != LastModifiedDateTime)
                            {
                                try
                                {
                                    retval = File.ReadAllText(RememberedFile);
                                }
                                catch (IOException)
                                {
                                    // A file still being written elsewhere is read on a later tick.
                                    return;
                                }
                                retval = Path.GetFileName(retval);
                                retval = this.GetCurrentPath() + "\\" + retval;
                                this.SelectedSlideshowMediaFile = retval;
                                this.ActiveSlideshowMediaFile = this.SelectedSlideshowMediaFile;
                                LastModifiedDateTime = hold;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the list and places the slideshow on the selected file, if it is present. Files
        /// match by name without extension, ignoring case.
        /// </summary>
        private void PresentInitialSelection()
        {
            this.MYtimer.IsEnabled = false;
            this.MYtimer.Stop();
            bool foundfileselected = false;
            this.CurrentIDX = -1;

            this.BuildFileList();

            if ((string.IsNullOrEmpty(this.SelectedSlideshowMediaFile) == false))
            {
                string hold = Path.GetFileNameWithoutExtension(this.SelectedSlideshowMediaFile);
                hold = hold.ToUpper();
                if (LSTmediafiles.Count() > 0)
                {
                    for (int i = 0; i < LSTmediafiles.Count; i++)
                    {
                        string fname = Path.GetFileNameWithoutExtension(LSTmediafiles[i].ToUpper());
                        if (fname == hold)
                        {
                            // One before the match, because AdvanceToNextFile adds 1 before
                            // showing. Example: a match at index 3 sets 2, and index 3 is shown
                            // next.
                            CurrentIDX = i - 1;  // so the first index will load
                            foundfileselected = true;
                            break;
                        }
                    }
                }
            }

            Firsttime = false;
            switch (this.FileSelectionTriggeredBy)
            {
                case FileSelectionVia.KeyPress:
                case FileSelectionVia.SelectedItem:
                    // With no match in KeyPress or SelectedItem mode, the selection is cleared and
                    // the first file is shown at once.
                    if (foundfileselected == false)
                    {
                        this.SelectedSlideshowMediaFile = null;
                        this.ActiveSlideshowMediaFile = null;
                        this.AdvanceToNextFile();
                        // Delay may be 0 here, giving a zero interval.
                        this.MYtimer.Interval = TimeSpan.FromSeconds(this.Delay);
                        this.MYtimer.IsEnabled = true;
                        this.MYtimer.Start();
                    }
                    break;

                default:
                    if (foundfileselected == false)
                    {
                        if (this.SlideshowBeginDelay == 0.0)
                        {
                            this.AdvanceToNextFile();
                        }
                        else
                        {
                            this.MYtimer.Interval = TimeSpan.FromSeconds(this.SlideshowBeginDelay);
                            this.MYtimer.IsEnabled = true;
                            this.MYtimer.Start();
                        }
                    }
                    else
                    {
                        // A found file is already shown, so the first advance waits for a full
                        // Delay, or for SlideshowBeginDelay when one is set.
                        if (this.SlideshowBeginDelay == 0.0)
                        {
                            this.MYtimer.Interval = TimeSpan.FromSeconds(this.Delay);
                            this.MYtimer.IsEnabled = true;
                            this.MYtimer.Start();
                        }
                        else
                        {
                            this.MYtimer.Interval = TimeSpan.FromSeconds(this.SlideshowBeginDelay);
                            this.MYtimer.IsEnabled = true;
                            this.MYtimer.Start();
                        }
                    }
                    break;
            }
        }


        /// <summary>
        /// Lists the files in the media folder whose extension appears in MediaTypes. The match is
        /// a substring search ignoring case, so ".JPG" also matches inside ".JPGX". A file with no
        /// extension matches any non-empty MediaTypes, since the empty string is always found.
        /// </summary>
        private void BuildFileList()
        {
            if ((aryFilesUsed != null))
            {
                aryFilesUsed = null;
            }
            MYtimer.IsEnabled = false;
            MYtimer.Stop();
            Mytimeractive.Stop();

            string temppath = "";
            // An empty MediaFolder leaves the list empty, because GetCurrentPath would otherwise
            // fall back to the URI conversion.
            if (!string.IsNullOrEmpty(MediaFolder))
            {
                temppath = this.GetCurrentPath();
            }
            CurrentIDX = -1;
            if (LSTmediafiles.Count > 0)
            {
                LSTmediafiles.Clear();
            }
            if (!string.IsNullOrEmpty(temppath) && !string.IsNullOrEmpty(MediaTypes) && Directory.Exists(temppath))
            {
                try
                {
                    string[] files = System.IO.Directory.GetFiles(temppath);
                    foreach (string file in files)
                    {
                        // get extension
                        string ext = Path.GetExtension(file);
                        if (MediaTypes.ToUpper().IndexOf(ext.ToUpper(), 0) != -1)
                        {
                            LSTmediafiles.Add(file);
                        }
                    }
                }
                catch
                {
                    // do nothing
                }
            }
            this.FileListBuilt = true;
        }


        /// <summary>
        /// Gets the complete path of the folder containing the media
        /// </summary>
        /// <returns></returns>
        private string GetCurrentPath()
        {
            string hold3 = "";
            if (MediaFolder.IndexOf("@@PLATFORM@@", 0) != -1)
            {
                if ((string.IsNullOrEmpty(this.PlatformNameText.Text) == false))
                {
                    //// if the SYSTEM  name exists, use it to build the media folder
                    //// path
                    try
                    {
                        hold3 = MediaFolder;
                        string hold1 = Functions.ScrubInvalidCharactersFromString(this.PlatformNameText.Text);
                        hold3 = hold3.Replace("@@PLATFORM@@", hold1);
                        hold3 = Functions.ConvertUriToLocal(hold3);
                    }
                    catch
                    {
                        hold3 = "";
                    }
                }
            }
            else
            {
                hold3 = Functions.ConvertUriToLocal(MediaFolder);
            }
            return hold3;
        }

        private void StartTimer()
        {
            MYtimer.IsEnabled = false;
            MYtimer.Stop();
            if (_Delay > 0.0)
            {
                MYtimer.Interval = TimeSpan.FromSeconds(_Delay);
                // A single & is used, so both flags are always evaluated; the result is the same
                // as &&.
                if (this._contentLoaded == true & FileListBuilt == true)
                {
                    MYtimer.IsEnabled = true;
                    MYtimer.Start();
                }
            }
        }

        /// <summary>
        /// In KeyPress mode the timer fires once to show the first file and then stops, leaving key
        /// changes to advance the slideshow.
        /// </summary>
        private void MYtimer_Tick(object sender, EventArgs e)
        {
            if (this._contentLoaded == true & FileListBuilt == true)
            {
                this.AdvanceToNextFile();
                if (this.FileSelectionTriggeredBy == FileSelectionVia.KeyPress)
                {
                    MYtimer.IsEnabled = false;
                    MYtimer.Stop();
                }
                else
                {
                    StartTimer();
                }
            }
        }

        private void Mytimeractive_Tick(object sender, EventArgs e)
        {
            if (this._contentLoaded == true & FileListBuilt == true)
            {
                this.UpdateActiveSelection();
            }
        }

        /// <summary>
        /// Runs half a second after the queued file changes. It publishes the queued file as active
        /// and, in Delay mode, starts the next countdown.
        /// </summary>
        private void UpdateActiveSelection()
        {
            Mytimeractive.Stop();
            if (this._contentLoaded == true & FileListBuilt == true)
            {
                this.ActiveSlideshowMediaFile = this.SelectedSlideshowMediaFile;
                if (this.FileSelectionTriggeredBy == FileSelectionVia.Delay)
                {
                    if ((this.MYtimer.IsEnabled != true))
                    {
                        this.StartTimer();
                    }
                }
            }
        }

        private void SaveActiveSelection()
        {
            if ((this.RememberSelectedFile == true))
            {
                if (string.IsNullOrEmpty(RememberSelectedFileUsingKeyValue) == false)
                {
                    if (Passthru == false)
                    {
                        string RememberedFile = this.TempPath + RememberSelectedFileUsingKeyValue + ".txt";

                        // make a record file of the current selection
                        try
                        {
                            // Writes the full active path. A null active file leaves the remember
                            // file empty, and write errors are ignored.
                            File.WriteAllText(RememberedFile, this.ActiveSlideshowMediaFile);
                        }
                        catch
                        {
                        }
                    }
                }
            }
        }

        /// <summary>
        /// In Passthru mode nothing advances; the file names come from the passthru bindings
        /// instead.
        /// </summary>
        private void AdvanceToNextFile()
        {
            /// SO we arent caught by mistake, make sure we are in the 
            /// built state
            if (_contentLoaded == true && FileListBuilt == true)
            {
                if (Passthru == false)
                {
                    switch (SelectionMethod)
                    {
                        case SelectionMethod_enum.Sequential:
                            try
                            {
                                if (LSTmediafiles.Count() > 0)
                                {
                                    CurrentIDX = CurrentIDX + 1;
                                    // Wraps past the last file back to the first.
                                    if (CurrentIDX > LSTmediafiles.Count() - 1)
                                    {
                                        CurrentIDX = 0;
                                    }
                                }
                                else
                                {
                                    CurrentIDX = -1;
                                }
                            }
                            catch
                            {
                                CurrentIDX = -1;
                            }
                            break;

                        case SelectionMethod_enum.Random:
                            {
                                if (LSTmediafiles.Count() > 0)
                                {
                                    int idxused = 0;
                                    int idx;
                                    bool ForceIDXreset = false;
                                    if (aryFilesUsed != null)
                                    {
                                        idxused = aryFilesUsed.Length;
                                        int tries = 0;
                                        Random rnd = new Random();
                                        // Picks at random until an unused index appears. After 50
                                        // tries it falls back to index 0 and clears the used list.
                                        while (true)
                                        {
                                            tries++;
                                            idx = rnd.Next(0, LSTmediafiles.Count);
                                            int idx2 = Array.IndexOf(aryFilesUsed, idx);
                                            if (tries > 50)
                                            {
                                                ForceIDXreset = true;
                                                idx = 0;
                                                break;
                                            }
                                            if (idx2 < 0)
                                            {
                                                break;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        idx = new Random().Next(0, LSTmediafiles.Count);
                                    }
                                    // add the new index to the
                                    Array.Resize(ref aryFilesUsed, idxused + 1);
                                    aryFilesUsed[idxused] = idx;
                                    // Once every file has been used once, the list starts over.
                                    if ((aryFilesUsed.Length == LSTmediafiles.Count || ForceIDXreset == true) && aryFilesUsed != null)
                                    {
                                        aryFilesUsed = null;
                                    }
                                    CurrentIDX = idx;
                                }
                            }
                            break;
                    }
                    Mytimeractive.Stop();
                    if (CurrentIDX != -1)
                    {
                        // Setting the same path again would raise no change notification, so it is
                        // skipped.
                        if (LSTmediafiles[CurrentIDX] != SelectedSlideshowMediaFile)
                        {
                            SelectedSlideshowMediaFile = LSTmediafiles[CurrentIDX];
                        }
                        Mytimeractive.Interval = TimeSpan.FromSeconds(0.5);
                        Mytimeractive.Start();
                    }
                    GC.Collect();
                }
            }
        }

        private void KeyPressValueText_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (this._contentLoaded == true && FileListBuilt == true)
            {
                if (!this.Passthru)
                {
                    if (this.FileSelectionTriggeredBy == FileSelectionVia.KeyPress)
                    {
                        this.AdvanceToNextFile();
                    }
                }
            }
        }

        private string _KeyPressValue = "";

        private string _SelectedItemValue = "";
        /// <summary>
        /// A change of platform can change the media folder, so the list is rebuilt.
        /// </summary>
        private void PlatformNameText_TargetUpdated(object sender, System.Windows.Data.DataTransferEventArgs e)
        {
            if (e.Property == System.Windows.Controls.TextBlock.TextProperty)
            {
                this.PresentInitialSelection();
            }
        }

        private void SelectedItemText_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (this._contentLoaded == true && FileListBuilt == true)
            {
                if (this.Passthru == false)
                {
                    if (this.FileSelectionTriggeredBy == FileSelectionVia.SelectedItem)
                    {
                        this.AdvanceToNextFile();
                    }
                }
            }
        }

        /// <summary>
        /// Triggers the change to the next file
        /// KeyPress:  This triggers a change to the next file when the keypress value has been altered
        /// Delay:  This triggers a change to the next file based off the delay set in Svg:Delay
        /// SelectedItem:  This triggers a change to the next file when the Content of the <UCListview>UCListview>
        /// </summary>
        public string KeyPressValue
        {
            get
            {
                return _KeyPressValue;
            }
            set
            {
                // Values set while the trigger is not KeyPress are dropped, and the dependency
                // property is left unchanged.
                if ((_KeyPressValue != value) && (FileSelectionTriggeredBy == FileSelectionVia.KeyPress))
                {
                    _KeyPressValue = value;
                    this.SetValue(KeyPressValueProperty, value);
                }
            }
        }
        public string PlatformName
        {
            get { return this.GetValue(UCSlideshow.PlatformNameProperty) as String; }
            set { this.SetValue(UCSlideshow.PlatformNameProperty, value); }
        }

        public string SelectedItemValue
        {
            get { return this.GetValue(UCSlideshow.SelectedItemValueProperty) as String; }
            set { this.SetValue(UCSlideshow.SelectedItemValueProperty, value); }
        }

        private void PassthruSelectedSlideshowMediaFile_TargetUpdated(object sender, System.Windows.Data.DataTransferEventArgs e)
        {
            if (e.Property == System.Windows.Controls.TextBlock.TextProperty)
            {
                if (PassthruSelectedSlideshowMediaFileText.Text != PassthruSelectedSlideshowMediaFile_InternalProperty)
                {
                    PassthruSelectedSlideshowMediaFile_InternalProperty = PassthruSelectedSlideshowMediaFileText.Text;
                    string path = GetCurrentPath();
                    string filename = Path.GetFileName(PassthruSelectedSlideshowMediaFile_InternalProperty);
                    // Only the file name from the passthru value is kept, and it is joined to the
                    // current media folder.
                    SelectedSlideshowMediaFile = Path.Combine(path, filename);
                }
            }
        }

        private void PassthruActiveSlideshowMediaFile_TargetUpdated(object sender, System.Windows.Data.DataTransferEventArgs e)
        {
            if (e.Property == System.Windows.Controls.TextBlock.TextProperty)
            {
                if (PassthruActiveSlideshowMediaFileText.Text != PassthruActiveSlideshowMediaFile_InternalProperty)
                {
                    PassthruActiveSlideshowMediaFile_InternalProperty = PassthruActiveSlideshowMediaFileText.Text;
                    string path = GetCurrentPath();
                    string filename = Path.GetFileName(PassthruActiveSlideshowMediaFile_InternalProperty);
                    ActiveSlideshowMediaFile = Path.Combine(path, filename);
                }
            }
        }

        #endregion
    }
}
