/*
 * Asks a yes/no question and reports the answer through onYesClick or onNoClick, each raised with
 * this page as sender and null args. SetMessage stores the question's kind alongside its text, so
 * a listener can read QuestionType to tell which question the answer belongs to. Pressing Escape
 * counts as answering No.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace InstallerWPFUI
{
    /// <summary>
    /// Interaction logic for PageQuestion.xaml
    /// </summary>
    public partial class PageQuestion : UserControl, IPageWithCustomCloseButton
    {
        public event RoutedEventHandler onYesClick;
        public event RoutedEventHandler onNoClick;

        PageQuestionType questionType;

        public PageQuestionType QuestionType { get { return questionType; } }

        public PageQuestion()
        {
            InitializeComponent();
            // Escape is routed to the No handler, so it raises onNoClick exactly as the No button
            // does; this only fires while keyboard focus is inside this control.
            KeyDown += new KeyEventHandler(PageExit_KeyDown);

            btnYes.Click += new RoutedEventHandler(btnYes_Click);
            btnNo.Click += new RoutedEventHandler(btnNo_Click);
        }

        public void SetMessage(string message, PageQuestionType questionType)
        {
            tbMessage.Text = message;
            // Kept until the next SetMessage call, so QuestionType reflects the question most
            // recently shown.
            this.questionType = questionType;
        }

        void PageExit_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                btnNo_Click(sender, null);
            }
        }

        void btnNo_Click(object sender, RoutedEventArgs e)
        {
            if (onNoClick != null)
            {
                onNoClick(this, null);
            }
        }

        void btnYes_Click(object sender, RoutedEventArgs e)
        {
            if (onYesClick != null)
            {
                onYesClick(this, null);
            }
        }

        public CloseButtonStyle GetCloseButtonStyle()
        {
            // Unlike the White style returned by the other pages, this page asks for a disabled
            // close button.
            return CloseButtonStyle.Disabled;
        }
    }
}
