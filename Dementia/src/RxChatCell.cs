/*
 * Builds a tappable bubble from one Grid cell with four children stacked in the same spot: a plain
 * image, a circle image, a transparent button and a padded label layout. Children added later draw
 * over earlier ones, so the text sits on top and the button behind it supplies the bubble color
 * and border. The public properties pass straight through to these children. Each getter returns a
 * fixed fallback when its child is null, and each setter then does nothing. isCircleImage picks
 * which of the two image views is visible and which one Source uses. Execute runs the public
 * Command with CommandParameter, which is separate from the inner button's own command.
 */
using XLabs.Forms.Controls;
using Xamarin.Forms;

namespace Dementia
{
    public class RxChatCell : Grid
    {
        private RxLabel mLabel;
        private StackLayout mLabelLayout;
        private Image mImage;
        private CircleImage mCircleImage;
        private Button mButton;
        private Thickness mTextPadding;
        /// <summary>
        /// Public backing field for isCircleImage; writing it directly changes which image Source
        /// uses without changing which image is visible.
        /// </summary>
        public bool mIsCircleImage;
        /// <summary>
        /// Value handed to Command when Execute runs.
        /// </summary>
        public object CommandParameter;

        #region CONSTRUCTORS

        public RxChatCell()
        {
            mTextPadding = new Thickness(0, 0);
            BackgroundColor = Color.Transparent;
            // InputTransparent lets taps on the text reach the elements beneath it instead of
            // stopping at the label.
            mLabel = new RxLabel
            {
                TranslationX = 0,
                TranslationY = 0,
                Text = string.Empty,
                FontFamily = "DIN-Regular",
                FontSize = RxFonts.FontsizeM,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                LineBreakMode = LineBreakMode.WordWrap,
                InputTransparent = true
            };

            // Wraps the label so that TextPadding can inset the text from the bubble edge without
            // changing the label itself.
            mLabelLayout = new StackLayout()
            {
                Padding = new Thickness(0),
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,

                Children = {
                    mLabel
                }
            };

            mImage = new Image
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            mCircleImage = new CircleImage
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            // Transparent until ButtonColor is set; its command is an empty lambda, so a tap on
            // the button itself triggers nothing here.
            mButton = new Button
            {
                BackgroundColor = Color.Transparent,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Command = new Command((o) => { ; })
            };

            // A single star row and a single star column give every child the whole cell area.
            RowDefinitions = new RowDefinitionCollection(){
                                new RowDefinition { Height = new GridLength(1, GridUnitType.Star) }            };
            ColumnDefinitions = new ColumnDefinitionCollection(){
                                new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }            };

            // The order of these adds sets the drawing order: the plain image is at the bottom and
            // the label layout is on top.
            Children.Add(mImage, 0, 0);
            Children.Add(mCircleImage, 0, 0);
            Children.Add(mButton, 0, 0);
            Children.Add(mLabelLayout, 0, 0);
        }

        #endregion

        #region PROPERTIES

        /// <summary>
        /// Until the setter runs, both image views keep Xamarin's default IsVisible of true; the
        /// setter stores the value first and then shows exactly one of them.
        /// </summary>
        public bool isCircleImage
        {
            get
            {
                return mIsCircleImage;
            }
            set
            {
                if ((mIsCircleImage = value) == true)
                {
                    if (mImage != null) mImage.IsVisible = false;
                    if (mCircleImage != null) mCircleImage.IsVisible = true;
                }
                else
                {
                    if (mImage != null) mImage.IsVisible = true;
                    if (mCircleImage != null) mCircleImage.IsVisible = false;
                }
            }
        }

        /// <summary>
        /// Reads and writes whichever image isCircleImage selects at the time of the call, so set
        /// isCircleImage before Source; a source already set stays on the old image if the flag
        /// changes later.
        /// </summary>
        public ImageSource Source
        {
            get
            {
                return ((isCircleImage == true && mCircleImage != null) ? mCircleImage.Source : ((mImage != null) ? mImage.Source : null));
            }
            set
            {
                if (isCircleImage == true && mCircleImage != null) mCircleImage.Source = value;
                else if (mImage != null) mImage.Source = value;
            }
        }

        /// <summary>
        /// Plain property, not linked to mButton.Command; only Execute invokes it.
        /// </summary>
        public Command Command { get; set; }

        public LineBreakMode LineBreakMode
        {
            get
            {
                // The constructor always creates mLabel, so within the code shown here these label
                // pass-throughs act directly on the label and never use the fallback.
                return ((mLabel != null) ? mLabel.LineBreakMode : LineBreakMode.NoWrap);
            }
            set
            {
                if (mLabel != null) mLabel.LineBreakMode = value;
            }
        }

        public string FontFamily
        {
            get
            {
                return ((mLabel != null) ? mLabel.FontFamily : string.Empty);
            }
            set
            {
                if (mLabel != null) mLabel.FontFamily = value;
            }
        }

        public double FontSize
        {
            get
            {
                return ((mLabel != null) ? mLabel.FontSize : 0);
            }
            set
            {
                if (mLabel != null) mLabel.FontSize = value;
            }
        }

        public FontAttributes FontAttributes
        {
            get
            {
                return ((mLabel != null) ? mLabel.FontAttributes : FontAttributes.None);
            }
            set
            {
                if (mLabel != null) mLabel.FontAttributes = value;
            }
        }

        public string Text
        {
            get
            {
                return ((mLabel != null) ? mLabel.Text : string.Empty);
            }
            set
            {
                if (mLabel != null) mLabel.Text = value;
            }
        }

        public FormattedString FormattedText
        {
            get
            {
                return ((mLabel != null) ? mLabel.FormattedText : string.Empty);
            }
            set
            {
                if (mLabel != null) mLabel.FormattedText = value;
            }
        }

        public Color TextColor
        {
            get
            {
                return ((mLabel != null) ? mLabel.TextColor : Color.Transparent);
            }
            set
            {
                if (mLabel != null) mLabel.TextColor = value;
            }
        }

        public TextAlignment HorizontalTextAlignment
        {
            get
            {
                return ((mLabel != null) ? mLabel.HorizontalTextAlignment : TextAlignment.Start);
            }
            set
            {
                if (mLabel != null) mLabel.HorizontalTextAlignment = value;
            }
        }

        public TextAlignment VerticalTextAlignment
        {
            get
            {
                return ((mLabel != null) ? mLabel.VerticalTextAlignment : TextAlignment.Start);
            }
            set
            {
                if (mLabel != null) mLabel.VerticalTextAlignment = value;
            }
        }

        /// <summary>
        /// Gives callers direct access to the inner label, as MessageListView does to set its
        /// WidthRequest and FormattedText.
        /// </summary>
        public RxLabel Label
        {
            get
            {
                return (mLabel != null) ? mLabel : null;
            }
        }

        /// <summary>
        /// Border settings go to the button, which fills the whole cell, so the border outlines the
        /// full bubble.
        /// </summary>
        public Color BorderColor
        {
            get
            {
                return ((mButton != null) ? mButton.BorderColor : Color.Transparent);
            }
            set
            {
                if (mButton != null) mButton.BorderColor = value;
            }
        }

        public double BorderWidth
        {
            get
            {
                return ((mButton != null) ? mButton.BorderWidth : 0);
            }
            set
            {
                if (mButton != null) mButton.BorderWidth = value;
            }
        }

        public int BorderRadius
        {
            get
            {
                return ((mButton != null) ? mButton.BorderRadius : 0);
            }
            set
            {
                if (mButton != null) mButton.BorderRadius = value;
            }
        }

        /// <summary>
        /// Because the button fills the cell behind the text, its background color is the visible
        /// bubble color.
        /// </summary>
        public Color ButtonColor
        {
            get
            {
                return ((mButton != null) ? mButton.BackgroundColor : Color.Transparent);
            }
            set
            {
                if (mButton != null) mButton.BackgroundColor = value;
            }
        }

        /// <summary>
        /// Thickness(h, v) here means equal left and right plus equal top and bottom, so
        /// MessageListView's ScaleUniform(8) for both insets the text on all four sides.
        /// </summary>
        public Thickness TextPadding
        {
            get
            {
                return ((mLabelLayout != null) ? mLabelLayout.Padding : new Thickness(0, 0));
            }
            set
            {
                if (mLabelLayout != null) mLabelLayout.Padding = value;
            }
        }

        #endregion

        #region COMMANDS

        /// <summary>
        /// Does nothing when no Command is set.
        /// </summary>
        public void Execute()
        {
            if (Command != null) Command.Execute(CommandParameter);
        }
        #endregion
    }
}
