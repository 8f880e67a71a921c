/*
 * Unit tests fix the contracts of the custom controls, plus one tablet day-carousel test that
 * shares the service setup of the "ServiceUrl" collection. Each control test builds a control
 * directly, drives it through the Xamarin.Forms controller interfaces or its own public methods,
 * and checks what it reports. The day-carousel test signs in a patient, selects a day, moves one
 * page on, and restores the shared sign-in state in a finally block.
 */
using Dementia;
using Xamarin.Forms;
using Xunit;

// The controls' own rules that the pages rest on: tab strips and radio groups (RxToggleImage),
// the registration forms (RxLabelEntry), the phone's tabs (RxTabbedPage), the day/week/logbook
// carousels (RxCarouselView).
public class ControlTests
{
    [Fact]
    public void ToggleImageShowsItsStateAndLeavesTheChoiceToItsCommand()
    {
        // The command stores the parameter it receives, so the test can see that a click passes
        // CommandParameter through unchanged.
        object lParameter = null;
        var lToggle = new RxToggleImage
        {
            NormalImage = "normal.png", SelectedImage = "selected.png",
            NormalTextColor = Color.Black, SelectedTextColor = Color.White,
            Command = new Command(o => lParameter = o), CommandParameter = 3
        };
        ((IButtonController)lToggle.Children.OfType<Button>().Single()).SendClicked();
        Assert.Equal(3, lParameter);
        // A click only runs the command: the toggle stays unselected until Select is called by
        // whoever owns the command.
        Assert.False(lToggle.IsSelected);

        lToggle.Select();
        // The image sits inside the toggle's StackLayout. The FileImageSource cast holds because
        // the images were given as file names.
        var lImage = lToggle.Children.OfType<StackLayout>().Single().Children.OfType<Image>().Single();
        Assert.Equal("selected.png", ((FileImageSource)lImage.Source).File);
        // UnSelect has to swap the source back to the normal image, not just clear a flag.
        lToggle.UnSelect();
        Assert.Equal("normal.png", ((FileImageSource)lImage.Source).File);
    }

    [Fact]
    public void LabelEntryReportsItsValueAndHandsTheFocusToNextWhenDone()
    {
        string lReported = null;
        var lFirst = new RxLabelEntry { OnTextChanged = t => lReported = t };
        var lSecond = new RxLabelEntry();
        lFirst.Next = lSecond;
        bool lFocusAsked = false;
        // The event carries Focus true when focus is asked for this entry, so the flag shows
        // whether the first entry moved focus on.
        lSecond.Entry.FocusChangeRequested += (s, e) => lFocusAsked = e.Focus;

        lFirst.Entry.Text = "Anna";
        Assert.Equal("Anna", lReported);
        Assert.Equal("Anna", lFirst.ValueText);
        // SendCompleted raises Completed as the keyboard's done key would, which is when Next gets
        // the focus.
        lFirst.Entry.SendCompleted();
        Assert.True(lFocusAsked);
    }

    [Fact]
    public void TabbedPageTellsTheTabBeingLeftAndThenTheNewOne()
    {
        Xamarin.Forms.Forms.Init(new Android.App.Activity(), null);
        var lTabs = new RxTabbedPage();
        Page lFirst = new ContentPage(), lSecond = new ContentPage();
        lTabs.Children.Add(lFirst);
        lTabs.Children.Add(lSecond);
        // Both events write to one list, so the order first-then-second proves Changing ran while
        // CurrentPage was still the old tab and Changed ran after the switch.
        var lSeen = new List<Page>();
        lTabs.CurrentPageChanging += () => lSeen.Add(lTabs.CurrentPage);
        lTabs.CurrentPageChanged += () => lSeen.Add(lTabs.CurrentPage);
        lTabs.CurrentPage = lSecond;
        Assert.Equal(new[] { lFirst, lSecond }, lSeen);
    }

    /// <summary>
    /// Records both callbacks as strings, so their order and page index are compared in one
    /// assertion.
    /// </summary>
    class PageLog : RxCarouselView
    {
        public List<string> mCalls = new List<string>();
        protected override void OnPageChanged(int pPageIndex) { mCalls.Add("page " + pPageIndex); }
        protected override void OnScrollEnded(int pPageIndex) { mCalls.Add("end " + pPageIndex); }
    }

    [Fact]
    public void CarouselReportsEachNewPageOnceAndTheScrollEndOnTheSelectedPage()
    {
        // With a view 600 wide over content 1800 wide, the carousel is expected to count 1800 /
        // 600 = 3 pages.
        var lCarousel = new PageLog { ViewWidth = 600, Content = new AbsoluteLayout { WidthRequest = 1800 } };
        lCarousel.SelectedIndex = 2;
        // The change to index 2 is reported once here. EndOfScroll then reports the end on that
        // same selected index.
        lCarousel.UpdateSelectedItem("RxCarouselViewRenderer");
        lCarousel.EndOfScroll();
        Assert.Equal(new[] { "page 2", "end 2" }, lCarousel.mCalls);
        Assert.Equal(3, lCarousel.PageCount);
    }
}

// The day view on the tablet: the day carousel shows the chosen day, and the next-day button (a new
// SelectedIndex, then the scroll end) brings up the next day.
[Collection("ServiceUrl")]
public class DayCarouselTests
{
    [Fact]
    public void DayCarouselLoadsTheChosenDayAndTheNextOne()
    {
        Xamarin.Forms.Forms.Init(new Android.App.Activity(), null);
        Strings.Instance.Load("nl");
        Preferences.InitValues();
        // The day views read the signed-in user, so a patient with agenda view and edit rights is
        // put in place before the carousel is built.
        AccountService.Instance.User = new User { Id = "p1", UniqueId = "p1", Role = "patient", RechtenAgenda = true, RechtenAgendaEdit = true, ProfileImage = GravatarService.CalculateUrl(null) };
        AccountService.Instance._IsSignedIn = true;
        var lCarousel = new RxDagCarousel { IsVisible = true };
        try
        {
            // The time is cleared so that the views' Day values compare equal to it.
            DateTime lDay = ModelData.ClearTimeDate(DateTime.Now).AddDays(3);
            lCarousel.SelectDay(lDay);
            // Only views flagged IsLoaded count, so the first assertion shows that the chosen day
            // alone was loaded.
            Func<List<DateTime>> lLoaded = () => ((AbsoluteLayout)lCarousel.Content).Children.OfType<MijnDagView>().Where(v => v.IsLoaded).Select(v => v.Day).ToList();
            Assert.Equal(new[] { lDay }, lLoaded());

            // This follows the next-day button: first a new index, then the scroll end. After
            // that, the next day is among the loaded views.
            lCarousel.SelectedIndex = lCarousel.SelectedIndex + 1;
            lCarousel.EndOfScroll();
            Assert.Contains(lDay.AddDays(1), lLoaded());
        }
        finally
        {
            // Restores the singletons so later tests in the collection do not find a signed-in
            // patient.
            lCarousel.IsVisible = false;
            AccountService.Instance._IsSignedIn = false;
            AccountService.Instance.User = null;
        }
    }
}
