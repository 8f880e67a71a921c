/*
 * Repeat options for agenda items, from a single date to yearly, numbered 0–5, with English
 * aliases.
 */
namespace Dementia
{
    public enum TRepeatType
    {
        Alleen_deze_datum = 0,
        Dagelijks_herhalen = 1,
        Wekelijks_herhalen = 2,
        Twee_wekelijks_herhalen = 3,
        Maandelijks_herhalen = 4,
        Jaarlijks_herhalen = 5,
        /// <summary>
        /// COUNT (6) covers only the Dutch-named values. The aliases below reuse 0–5; for example,
        /// SevenDays equals Dagelijks_herhalen (1).
        /// </summary>
        COUNT = 6,
        // Names AddAgendaPage and MobileAddAgendaPage use for the same values
        None = Alleen_deze_datum,
        Single = Alleen_deze_datum,
        SevenDays = Dagelijks_herhalen,
        Weekdays = Wekelijks_herhalen,
        MonthDays = Maandelijks_herhalen,
        YearDays = Jaarlijks_herhalen
    }
}
