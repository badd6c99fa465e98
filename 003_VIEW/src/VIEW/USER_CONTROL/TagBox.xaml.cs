/*
 * Turns comma-terminated text typed into a rich text box into inline token elements, and reads the
 * tokens back as a comma-joined string. Text changes, the Enter key, the load event and
 * GetTagsString all pass the text before the caret to ReplaceTextWithToken. That method swaps the
 * matching run for an InlineUIContainer hosting a ContentPresenter with the TagTokenTemplate.
 * SetTagsString feeds a string like "a,b," back in segment by segment, and the routed Delete
 * command removes the token whose content equals the command parameter.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

namespace VIEW.USER_CONTROL
{
    /// <summary>
    /// Interaction logic for TagBox.xaml
    /// </summary>
    public partial class TagBox : UserControl
    {
        public TagBox()
        {
            InitializeComponent();
            // Executing CTagBoxVM.Delete inside this control runs DeleteToken.
            CommandBindings.Add(new CommandBinding(CTagBoxVM.Delete, DeleteToken));
        }

        public DataTemplate TokenTemplate
        {
            // Returns null if the resource is missing or is not a DataTemplate.
            get { return this.Resources["TagTokenTemplate"] as DataTemplate; }
        }

        private void OnTokenTextLoaded(object sender, RoutedEventArgs e)
        {
            // Splits the same way as OnTokenTextChanged, but the text need not end with a comma. A
            // trailing segment such as "c" in "a,b,c" is searched for as "c," and stays plain text
            // if no run contains it.
            string str = txtboxTags.CaretPosition.GetTextInRun(LogicalDirection.Backward);
            if ("" == str) return;
            // there may be text copied in before load, so let's replace with token early
            string[] subStr = str.Split(',');
            foreach (string s in subStr)
            {
                if ("" != s)
                {
                    string t = s + ",";
                    ReplaceTextWithToken(t, s);
                }
            }
        }

        /// <summary>
        /// Enter turns the text before the caret into a token, and marking the key handled keeps
        /// the rich text box from inserting a paragraph break.
        /// </summary>
        private void OnTokenTextPreviewKeyDown(object sender, KeyEventArgs e)
        {
            // It would be the best if we could determine this earlier (when key is pressed instead of released), but
            // the truth is that we better take care of IME as well. So if the key is pressed and is enter, we can just cancel it... 
            // notice that there's a difference between topdown and isdown.
            if (e.Key == Key.Return) { CreateTag(); e.Handled = true; }
        }

        private void OnTokenTextChanged(object sender, TextChangedEventArgs e)
        {
            string str = txtboxTags.CaretPosition.GetTextInRun(LogicalDirection.Backward);
            // Acts only once a comma has just been typed. For example, "red,blue," splits into
            // "red", "blue" and an empty tail, which is skipped, and each segment is searched for
            // with its comma re-attached.
            if (str.EndsWith(","))
            {
                string[] subStr = str.Split(',');
                foreach (string s in subStr)
                {
                    if ("" != s)
                    {
                        string t = s + ",";
                        ReplaceTextWithToken(t, s);
                    }
                }
            }
        }

        private void ReplaceTextWithToken(string inputText, object token)
        {
            // Remove the event handler so that another text changed not be fired
            txtboxTags.TextChanged -= OnTokenTextChanged;

            // Only the caret's paragraph is searched, and only the first run containing the text
            // is changed.
            Paragraph p = txtboxTags.CaretPosition.Paragraph;
            Run r = p.Inlines.FirstOrDefault(inline => (inline as Run) != null && (inline as Run).Text.Contains(inputText)) as Run;

            if (r != null)
            {
                InlineUIContainer tokenContainer = CreateTokenContainer(inputText, token);
                p.Inlines.InsertBefore(r, tokenContainer);

                if(r.Text == inputText)
                    p.Inlines.Remove(r);
                else
                {
                    // For example, a run "red,xy" with input "red," gives endIndex 4, so a new run
                    // "xy" takes the old run's place after the token.
                    int endIndex = r.Text.IndexOf(inputText) + inputText.Length;
                    Run tr = new Run(r.Text.Substring(endIndex));
                    p.Inlines.InsertAfter(r, tr);
                    p.Inlines.Remove(r);
                }

            }

            // Reattached even when no run matched, so later typing is processed again.
            txtboxTags.TextChanged += OnTokenTextChanged;
        }

        /// <summary>
        /// The token keeps the raw object rather than inputText, and the container places the
        /// presenter in the text flow aligned to the text bottom.
        /// </summary>
        private InlineUIContainer CreateTokenContainer(string inputText, object token)
        {
            ContentPresenter cp = new ContentPresenter()
            {
                Content = token,
                ContentTemplate = TokenTemplate
            };
            InlineUIContainer tokenContainer = new InlineUIContainer(cp)
            {
                BaselineAlignment = BaselineAlignment.TextBottom
            };

            return tokenContainer;
        }

        private void DeleteToken(object sender, ExecutedRoutedEventArgs e)
        {
            Paragraph p = txtboxTags.CaretPosition.Paragraph;
            Inline i = null;
            foreach (Inline inline in paraTags.Inlines)
            {
                InlineUIContainer iuc = inline as InlineUIContainer;
                if (iuc != null)
                {
                    // Matches by string value, so when tags are duplicated only the first such
                    // token is removed.
                    if (e.Parameter as string == (iuc.Child as ContentPresenter).Content as string)
                    {
                        i = iuc;
                        break;
                    }
                }
            }
            if (i != null) p.Inlines.Remove(i);
        }

        public string GetTagsString()
        {          
            // Tokenizes any pending text before the caret first, so a tag typed without a closing
            // comma is included.
            CreateTag();
            
            string str = "";
            foreach (Inline inline in txtboxTags.CaretPosition.Paragraph.Inlines)
            {
                InlineUIContainer iuc = inline as InlineUIContainer;
                if (iuc != null)
                {
                    // Every token is followed by a comma, so tokens "a" and "b" give "a,b,", and
                    // no tokens give an empty string.
                    str += ((iuc.Child as ContentPresenter).Content as string) + ",";
                }
            }
            return str;
        }

        public void SetTagsString(string inputText)
        {
            while (!string.IsNullOrEmpty(inputText))
            {
                // Feeds one comma-terminated segment at a time. For "a,b," it inserts "a," then
                // "b," and breaks because the comma is the last character. For "a,b" the remaining
                // "b" has no comma, so the method returns without inserting it.
                int index = inputText.IndexOf(",");
                if (index < 0) return;

                string text = inputText.Substring(0, index + 1);

                txtboxTags.CaretPosition.InsertTextInRun(text);

                // Moving the caret to the end makes OnTokenTextChanged read the just-inserted text
                // as the run before the caret. It is called directly with null args, which it does
                // not use.
                txtboxTags.CaretPosition = txtboxTags.CaretPosition.DocumentEnd;
                OnTokenTextChanged(this, null);

                if (index + 1 == inputText.Length)
                {
                    break;
                }
                inputText = inputText.Substring(index + 1, inputText.Length - index - 1);
            }
        }

        private void CreateTag()
        {
            string str = txtboxTags.CaretPosition.GetTextInRun(LogicalDirection.Backward);
            if (!string.IsNullOrEmpty(str))
            {
                // Here the search text has no comma, and the token is the text itself.
                ReplaceTextWithToken(str, str);
            }
        }
    }

    /// <summary>
    /// Holds the static routed command used to delete tokens; one shared instance serves every
    /// TagBox.
    /// </summary>
    public class CTagBoxVM : VIEWMODELS.VIEWMODEL.ViewModel
    {
        static public RoutedCommand Delete { get { return _deleteCommand; } }
        static RoutedCommand _deleteCommand = new RoutedCommand();
    }
}
