/*
 * Each right is kept as a triple of switch, getter and setter in mSwitches, so Update and Save
 * walk one list instead of naming each User property twice. Setting User and calling Appear both
 * copy the stored values into the switches, which throws away any switch change not yet saved.
 * Save writes back only the switches that differ from User and leaves storing the changed User to
 * its caller.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace Dementia
{
    /// <summary>
    /// The caregiver's view of the care receiver's rights (User.Rechten*): one switch per right.
    /// Save copies the switches into User and reports whether anything changed.
    /// </summary>
    internal class InstellingenViewRechtenZorgontvanger : InstellingenView
    {
        private User _User;
        private StackLayout mRights;
        /// <summary>
        /// Item1 is the switch, Item2 reads the right from a User and Item3 writes it; the list
        /// order is the order of the switches on screen.
        /// </summary>
        private List<Tuple<RxLabelSwitch, Func<User, bool>, Action<User, bool>>> mSwitches = new List<Tuple<RxLabelSwitch, Func<User, bool>, Action<User, bool>>>();

        public InstellingenViewRechtenZorgontvanger()
        {
            mRights = new StackLayout { Padding = new Thickness(Preferences._Padding), Spacing = Preferences._PaddingSmall };

            AddRight(Strings.MijnDag, u => u.RechtenAgenda, (u, v) => u.RechtenAgenda = v);
            AddRight(Strings.MijnDag + " - " + Strings.Edit, u => u.RechtenAgendaEdit, (u, v) => u.RechtenAgendaEdit = v);
            AddRight(Strings.ChatContact, u => u.RechtenContact, (u, v) => u.RechtenContact = v);
            AddRight(Strings.ChatTitle, u => u.RechtenContactChat, (u, v) => u.RechtenContactChat = v);
            AddRight(Strings.Videobellen, u => u.RechtenContactBellen, (u, v) => u.RechtenContactBellen = v);
            AddRight(Strings.Spelen, u => u.RechtenSpellen, (u, v) => u.RechtenSpellen = v);
            AddRight(Strings.HELP, u => u.RechtenHelp, (u, v) => u.RechtenHelp = v);

            Content = new ScrollView
            {
                BackgroundColor = RxColors.DESKTOP_WINDOW2_COLOR,
                Content = new RxOptionContentView
                {
                    BackgroundColor = RxColors.TABLE_COLOM1_COLOR,
                    TitleText = Strings.Rechten,
                    TitleColor = RxColors.TABLE_COLOM2_COLOR,
                    TitleTextColor = RxColors.DESKTOP_TEXT_COLOR,
                    ContentView = mRights
                }
            };
        }

        /// <summary>
        /// Adds the switch to the screen and to mSwitches together, so every shown switch takes
        /// part in Update and Save.
        /// </summary>
        private void AddRight(string pText, Func<User, bool> pGet, Action<User, bool> pSet)
        {
            RxLabelSwitch lSwitch = new RxLabelSwitch
            {
                Text = pText,
                TextColor = RxColors.DESKTOP_TEXT_COLOR,
                FontFamily = "DIN-Medium",
                FontSize = RxFonts.FontsizeM,
                Orientation = XLabs.Enums.ImageOrientation.ImageToRight
            };
            mRights.Children.Add(lSwitch);
            mSwitches.Add(Tuple.Create(lSwitch, pGet, pSet));
        }

        public User User
        {
            get { return _User; }
            set
            {
                _User = value;
                Update();
            }
        }

        public override void Update()
        {
            // With no User yet the switches keep whatever state they have.
            if (_User == null)
                return;
            foreach (var lRight in mSwitches)
                lRight.Item1.Value = lRight.Item2(_User);
        }

        public override void Appear()
        {
            Update();
        }

        public override bool Save()
        {
            // Without a User there is nothing to compare against, so nothing is written and the
            // result is false.
            if (_User == null)
                return false;

            bool lIsDirty = false;
            foreach (var lRight in mSwitches)
            {
                // Example: RechtenHelp true in User and its switch turned off gives Item3(User,
                // false) and a true result; an unchanged switch writes nothing.
                if (lRight.Item1.Value != lRight.Item2(_User))
                {
                    lRight.Item3(_User, lRight.Item1.Value);
                    lIsDirty = true;
                }
            }
            return lIsDirty;
        }
    }
}
