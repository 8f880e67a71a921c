/*
 * Agenda item categories, numbered from 0. COUNT (8) equals the number of real categories before
 * it.
 */
namespace Dementia
{
    public enum TAgendaType
    {
        Dokter = 0,
        Ziekenhuis = 1,
        Medicijnen = 2,
        Verjaardag = 3,
        Eten_en_drinken = 4,
        Vuilnis = 5,
        Activiteit = 6,
        Anders = 7,
        COUNT = 8
    }
}
