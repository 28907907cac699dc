using System.Windows.Controls;

namespace Fenbera.Applications.DrawAnywhere {
    /// <summary>
    /// Interaction logic for Thumbnail.xaml: the numbered button of one layer.
    /// </summary>
    public partial class Thumbnail : UserControl {
        #region Constructor
        /// <summary>
        /// Initialization of the UserControl.
        /// </summary>
        public Thumbnail() {
            InitializeComponent();
        }
        #endregion
        #region Properties
        /// <summary>
        /// The layer that this thumbnail stands for.
        /// </summary>
        public Layer ThumbnailedElement {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the text of the thumbnail's button.
        /// </summary>
        public string Header {
            get { return (string)this.Button.Content; }
            set { this.Button.Content = value; }
        }
        #endregion
    }
}
