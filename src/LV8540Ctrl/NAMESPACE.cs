/*
 * Declares an empty public NAMESPACE class with only a parameterless constructor.
 */
namespace RaltaLia.Instruments.LV8540Ctrl
{
    public class NAMESPACE
    {
        public NAMESPACE()
        {
        }
    }
}
