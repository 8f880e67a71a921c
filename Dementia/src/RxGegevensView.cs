/*
 * Shows account details as a read-only two-column table, with captions on the left and values on
 * the right, one row each for email, password, gender, birthday and province. Only the value
 * labels are stored, and callers fill the table through the string properties, which read and
 * write those labels' text. The password row always shows the same mask, because nothing outside
 * the constructor touches it.
 */
using Xamarin.Forms;

namespace Dementia
{
    class RxGegevensView : ContentView
    {
        /// <summary>
        /// Value labels for the right column, kept as fields so the properties below can read and
        /// replace their text.
        /// </summary>
        Label mLabelEmail;
        /// <summary>
        /// Holds only the fixed mask; no property exposes or changes it.
        /// </summary>
        Label mLabelPassword;
        Label mLabelGender;
        Label mLabelBirth;
        Label mLabelProvince;

        /// <summary>
        /// Builds the five value labels first, then the grid, then places captions and values; the
        /// fields must be assigned before they are added to the grid at the end.
        /// </summary>
        public RxGegevensView()
        {
            // Starts out showing the caption string, which stays visible until Email is set; the
            // gender, birthday and province labels follow the same pattern.
            mLabelEmail = new Label()
            {
                BackgroundColor = RxColors.TABLE_ROW0_COLOR,
                Text = Strings.InstellingEditEmail,
                TextColor = RxColors.DESKTOP_TEXT_COLOR,
                FontFamily = "DIN-Regular",
                FontSize = RxFonts.FontsizeM,
                WidthRequest = ModelSettings.ScaleX(380),
                HeightRequest = RxFonts.LabelSizeM,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.Center
            };
            
            // Shows eight asterisks whatever the account's password is.
            mLabelPassword = new Label()
            {
                BackgroundColor = RxColors.TABLE_ROW1_COLOR,
                Text = "********",
                TextColor = RxColors.DESKTOP_TEXT_COLOR,
                FontFamily = "DIN-Regular",
                FontSize = RxFonts.FontsizeM,
                WidthRequest = ModelSettings.ScaleX(380),
                HeightRequest = RxFonts.LabelSizeM,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.Center
            };

            mLabelGender = new Label()
            {
                BackgroundColor = RxColors.TABLE_ROW0_COLOR,
                Text = Strings.InstellingEditGender,
                TextColor = RxColors.DESKTOP_TEXT_COLOR,
                FontFamily = "DIN-Regular",
                FontSize = RxFonts.FontsizeM,
                WidthRequest = ModelSettings.ScaleX(380),
                HeightRequest = RxFonts.LabelSizeM,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.Center
            };
            
            mLabelBirth = new Label()
            {
                BackgroundColor = RxColors.TABLE_ROW1_COLOR,
                Text = Strings.InstellingEditBirthday,
                TextColor = RxColors.DESKTOP_TEXT_COLOR,
                FontFamily = "DIN-Regular",
                FontSize = RxFonts.FontsizeM,
                WidthRequest = ModelSettings.ScaleX(380),
                HeightRequest = RxFonts.LabelSizeM,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.Center
            };

            mLabelProvince = new Label()
            {
                BackgroundColor = RxColors.TABLE_ROW0_COLOR,
                Text = Strings.InstellingEditProvince,
                TextColor = RxColors.DESKTOP_TEXT_COLOR,
                FontFamily = "DIN-Regular",
                FontSize = RxFonts.FontsizeM,
                WidthRequest = ModelSettings.ScaleX(380),
                HeightRequest = RxFonts.LabelSizeM,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.Center
            };
            
            // All five rows are one medium label tall with zero spacing, so the alternating row
            // colours form unbroken stripes. The columns split the width left after the 15-unit
            // side padding 45 to 55; for example, a 430-wide grid leaves 400, giving 180 for
            // captions and 220 for values.
            var grid = new Grid
            {
                ColumnSpacing = 0,
                RowSpacing = 0,

                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Start,
                Padding = new Thickness(15, 0),
                RowDefinitions = {
                    new RowDefinition { Height = new GridLength(RxFonts.LabelSizeM, GridUnitType.Absolute) }, // Email
                    new RowDefinition { Height = new GridLength(RxFonts.LabelSizeM, GridUnitType.Absolute) }, // Password
                    new RowDefinition { Height = new GridLength(RxFonts.LabelSizeM, GridUnitType.Absolute) }, // Gender
                    new RowDefinition { Height = new GridLength(RxFonts.LabelSizeM, GridUnitType.Absolute) }, // Birthday
                    new RowDefinition { Height = new GridLength(RxFonts.LabelSizeM, GridUnitType.Absolute) }, // Province


                },
                ColumnDefinitions = {
                    new ColumnDefinition { Width = new GridLength (45, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength (55, GridUnitType.Star) }
                }
            };

            // Labels
            grid.Children.Add(new Label
            {
                BackgroundColor = RxColors.TABLE_ROW0_COLOR,
                Text = " "+ Strings.EmailAddres,
                TextColor = RxColors.DESKTOP_TEXT_COLOR,
                FontFamily = "DIN-Regular",
                FontSize = RxFonts.FontsizeM,
                WidthRequest = ModelSettings.ScaleX(380),
                HeightRequest = RxFonts.LabelSizeM,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.Center
            }, 0, 0);


            // Captions are built inline and not kept in fields, so nothing updates them after
            // construction; the leading space indents the text from the stripe edge.
            grid.Children.Add(new Label
            {
                BackgroundColor = RxColors.TABLE_ROW1_COLOR,
                Text = " " + Strings.Password,
                TextColor = RxColors.DESKTOP_TEXT_COLOR,
                FontFamily = "DIN-Regular",
                FontSize = RxFonts.FontsizeM,
                WidthRequest = ModelSettings.ScaleX(380),
                HeightRequest = RxFonts.LabelSizeM,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.Center
            }, 0, 1);


            // Each caption's colour matches its value label: ROW0 for rows 0, 2 and 4, ROW1 for
            // rows 1 and 3.
            grid.Children.Add(new Label
            {
                BackgroundColor = RxColors.TABLE_ROW0_COLOR,
                Text = " " + Strings.InstellingEditGender,
                TextColor = RxColors.DESKTOP_TEXT_COLOR,
                FontFamily = "DIN-Regular",
                FontSize = RxFonts.FontsizeM,
                WidthRequest = ModelSettings.ScaleX(380),
                HeightRequest = RxFonts.LabelSizeM,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.Center
            }, 0, 2);


            grid.Children.Add(new Label
            {
                BackgroundColor = RxColors.TABLE_ROW1_COLOR,
                Text = " " + Strings.InstellingEditBirthday,
                TextColor = RxColors.DESKTOP_TEXT_COLOR,
                FontFamily = "DIN-Regular",
                FontSize = RxFonts.FontsizeM,
                WidthRequest = ModelSettings.ScaleX(380),
                HeightRequest = RxFonts.LabelSizeM,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.Center
            }, 0, 3);



            grid.Children.Add(new Label
            {
                BackgroundColor = RxColors.TABLE_ROW0_COLOR,
                Text = " " + Strings.InstellingEditProvince,
                TextColor = RxColors.DESKTOP_TEXT_COLOR,
                FontFamily = "DIN-Regular",
                FontSize = RxFonts.FontsizeM,
                WidthRequest = ModelSettings.ScaleX(380),
                HeightRequest = RxFonts.LabelSizeM,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.Center
            }, 0,4);


            // Each value goes into column 1, on the same row as its caption.
            grid.Children.Add(mLabelEmail, 1, 0);
            grid.Children.Add(mLabelPassword, 1, 1);
            grid.Children.Add(mLabelGender, 1, 2);
            grid.Children.Add(mLabelBirth, 1, 3);
            grid.Children.Add(mLabelProvince, 1, 4);
            // The grid becomes the whole content of this view.
            this.Content = grid;
        }

        /// <summary>
        /// The getter returns the label's current text, or empty if the label is missing; the
        /// setter turns null into an empty string, so after Email = null the getter gives an empty
        /// string rather than null.
        /// </summary>
        public string Email
        {
            get { return mLabelEmail != null ? mLabelEmail.Text : string.Empty; }
            set
            {
                if (mLabelEmail != null)
                {
                    mLabelEmail.Text = (!string.IsNullOrEmpty(value)) ? value : string.Empty;
                }
            }
        }

        /// <summary>
        /// Same null-to-empty rule as Email, applied to the gender value label.
        /// </summary>
        public string Gender
        {
            get { return mLabelGender != null ? mLabelGender.Text : string.Empty; }
            set
            {
                if (mLabelGender != null)
                {
                    mLabelGender.Text = (!string.IsNullOrEmpty(value)) ? value : string.Empty;
                }
            }
        }
        /// <summary>
        /// Same null-to-empty rule as Email, applied to the birthday value label.
        /// </summary>
        public string Birth
        {
            get { return mLabelBirth != null ? mLabelBirth.Text : string.Empty; }
            set
            {
                if (mLabelBirth != null)
                {
                    mLabelBirth.Text = (!string.IsNullOrEmpty(value)) ? value : string.Empty;
                }
            }
        }
        /// <summary>
        /// Same null-to-empty rule as Email, applied to the province value label.
        /// </summary>
        public string Province
        {
            get { return mLabelProvince != null ? mLabelProvince.Text : string.Empty; }
            set
            {
                if (mLabelProvince != null)
                {
                    mLabelProvince.Text = (!string.IsNullOrEmpty(value)) ? value : string.Empty;
                }
            }
        }
    }
}
