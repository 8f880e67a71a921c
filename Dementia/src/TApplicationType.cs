/*
 * Application type: patient (0) or Mantelzorger (1).
 */
namespace Dementia
{
    public enum TApplicationType 
    {
        PATIENT = 0,
        MANTELZORGER = 1
    }
}
