/*
 * Builds a game picker: a heading row spanning both grid columns, above a row with one tile per
 * game, each tile wrapped in a coloured StackLayout. Both tiles share one command and differ only
 * in their CommandParameter, 0 or 1, which picks the page to open. On a tap the command first
 * resets the screensaver. It then either alerts a patient who lacks game rights, or shows a
 * loading indicator, pushes the chosen page on this view's Navigation and hides the indicator
 * again.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using XLabs.Enums;
using System.Threading.Tasks;
using Acr.UserDialogs;

namespace Dementia
{
    //-------------------------------------------------------------
    public class MijnSpelView : ContentView
    {
        public MijnSpelView ()
        {
            // Buttons
            double W = Preferences._DesktopPageWidth * 0.5;
            // The games row gets the scaled 334-unit block minus the heading height, so heading
            // plus games together stay at ScaleY(334) before row spacing; for example, with
            // ScaleY(334) = 334 and LabelSizeXL = 40 the games row is 294 high.
            double X = ModelSettings.ScaleY(334) - RxFonts.LabelSizeXL;

            // The heading row is exactly one XL label tall, the same value subtracted from X
            // above.
            double heading = RxFonts.LabelSizeXL;
            // Column widths are equal star shares, so each column takes half the grid width,
            // matching each tile's requested half of the desktop page width.
            var grid = new Grid
            {
                ColumnSpacing = ModelSettings.ScaleY(10),
                RowSpacing = ModelSettings.ScaleY(8),

                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.StartAndExpand,
                WidthRequest = Preferences._DesktopPageWidth,
                HeightRequest = ModelSettings.ScaleY(514),
                RowDefinitions = {
                    new RowDefinition { Height = new GridLength(heading, GridUnitType.Absolute) }, // heading
                    new RowDefinition {Height = new GridLength(X, GridUnitType.Absolute)}, // games
                },
                ColumnDefinitions = {
                    new ColumnDefinition { Width = new GridLength (1, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength (1, GridUnitType.Star) } ,
                }
            };

            // Placed across both columns of row 0 further down; FillAndExpand lets it take the
            // whole row, so the centred text sits centred over both tiles.
            var label = new Label()
            {
                Text = Strings.GamesAskGameType,
                TextColor = RxColors.DESKTOP_TEXT_COLOR,
                FontFamily = "DIN-Regular",
                FontSize = RxFonts.FontsizeXL,
                WidthRequest = Preferences._DesktopPageWidth,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            // The parameter arrives as a boxed int and is cast back, so each tile's
            // CommandParameter must be an int.
            var commandTapped = new Command(
                async (object o) =>
                {

                    // Runs on every tap, before any check, including denied taps and unhandled
                    // parameters.
                    ScreensaverPage.Touch();
                    int type = (int)o;
                    // Only 0 and 1 are handled; any other value does nothing beyond the
                    // screensaver reset.
                    switch (type)
                    {
                        case 0:
                        {
                            // Only patients are restricted: any non-patient user passes, and a
                            // patient passes only when RechtenSpellen is true.
                            if (AccountService.Instance.User.IsPatient && !AccountService.Instance.User.RechtenSpellen)
                            {
                                // Awaiting keeps the command running until the alert is dismissed;
                                // no page is pushed in this branch.
                                await UserDialogs.Instance.AlertAsync(Strings.GeenRechtenVoorDezeFunctie, Strings.ErrorTitle, Strings.OK);
                            }
                            else
                            {
                                DialogService.ShowLoading(string.Empty);
                                // The short delay yields to the UI loop so the loading indicator
                                // can draw before the new page is built on this thread.
                                await Task.Delay(100);
                                await Navigation.PushAsync(new MemoryPage());
                                // Hidden only after PushAsync has completed, so the indicator
                                // covers the page transition.
                                DialogService.HideLoading();
                            }
                            break;
                        }

                        // Same rights check and loading sequence as case 0, but opens the word
                        // search page.
                        case 1:
                        {
                            if (AccountService.Instance.User.IsPatient && !AccountService.Instance.User.RechtenSpellen)
                            {
                                await UserDialogs.Instance.AlertAsync(Strings.GeenRechtenVoorDezeFunctie, Strings.ErrorTitle, Strings.OK);
                            }
                            else
                            {
                                DialogService.ShowLoading(string.Empty);
                                await Task.Delay(100);
                                await Navigation.PushAsync(new WoordzoekerPage());
                                DialogService.HideLoading();
                            }
                            break;
                        }
                    }
                }
            );


            // memory
            RxToggleImage itemGame = new RxToggleImage()
            {
                Padding = new Thickness(0, ModelSettings.ScaleY(40)),
                NormalImage = RxImageSource.FromFile("splMemory"),
                SelectedImage = RxImageSource.FromFile("splMemory"),
                IsSelected = true,
                WidthRequest = W,
                HeightRequest = X,
                ImageWidthRequest = ModelSettings.ScaleUniform(243),
                ImageHeightRequest = ModelSettings.ScaleUniform(243),
                ImageOrientation = ImageOrientation.Top,
                Text = Strings.GamesMemory,
                TextColor = RxColors.DESKTOP_TEXT_COLOR,
                FontFamily = "DIN-Regular",
                FontSize = RxFonts.FontsizeBtnM,
                TextHeightRequest = RxFonts.LabelSizeXL,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Start,

                Command = commandTapped,
                CommandParameter = 0
            };


            // word search
            RxToggleImage itemLottery = new RxToggleImage()
            {
                BackgroundColor = RxColors.DESKTOP_WINDOW2_COLOR,
                Padding = new Thickness(0, ModelSettings.ScaleY(40)),
                NormalImage = RxImageSource.FromFile("splWoordZoeker"),
                SelectedImage = RxImageSource.FromFile("splWoordZoeker"),
                IsSelected = true,
                WidthRequest = W,
                HeightRequest = X,
                ImageWidthRequest = ModelSettings.ScaleUniform(243),
                ImageHeightRequest = ModelSettings.ScaleUniform(243),
                ImageOrientation = ImageOrientation.Top,
                Text = Strings.GamesWordSearch,
                TextColor = RxColors.DESKTOP_TEXT_COLOR,
                FontFamily = "DIN-Regular",
                FontSize = RxFonts.FontsizeBtnM,
                TextHeightRequest = RxFonts.LabelSizeXL,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Start,

                Command = commandTapped,
                CommandParameter = 1
            };

            // Each tile sits in its own StackLayout, whose background colours the whole grid cell
            // behind the tile.
            StackLayout sl1 = new StackLayout()
            {
                BackgroundColor = RxColors.DESKTOP_WINDOW2_COLOR,
                Children = { itemGame }
            };

            StackLayout sl2 = new StackLayout()
            {
                BackgroundColor = RxColors.DESKTOP_WINDOW2_COLOR,
                Children = { itemLottery }
            };

            
            // Column 0 up to but not including 2, row 0 up to 1, so the heading spans both
            // columns.
            grid.Children.Add(label, 0, 2, 0, 1);
            // Memory tile in column 0 and word search tile in column 1, both in the games row.
            grid.Children.Add(sl1, 0, 1);
            grid.Children.Add(sl2, 1, 1);

            this.Content = grid;
        }

    }
}
