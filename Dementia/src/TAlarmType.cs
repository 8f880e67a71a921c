/*
 * Alarm lead times, ordered from on time up to two days before, numbered from 0. COUNT (15) is one
 * past the last value.
 */
namespace Dementia
{
    public enum TAlarmType
    {
        Geen = 0,
        /// <summary>
        /// Geen and Op_tijd share the value 0, so a stored 0 matches either name.
        /// </summary>
        Op_tijd = 0,
        _1_minuut_van_tevoren = 1,
        _5_min_van_tevoren = 2,
        _10_min_van_tevoren = 3,
        _15_min_van_tevoren = 4,
        _20_min_van_tevoren = 5,
        _25_min_van_tevoren = 6,
        _30_min_van_tevoren = 7,
        _45_min_van_tevoren = 8,
        _1_uur_van_tevoren	= 9,
        _2_uur_van_tevoren = 10,
        _3_uur_van_tevoren = 11,
        _12_uur_van_tevoren = 12,
        _1_dag_van_tevoren = 13,
        _2_dagen_van_tevoren = 14,
        COUNT = 15
    }
}
