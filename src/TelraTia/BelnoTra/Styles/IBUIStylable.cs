/*
 * Lets a component be given a style resource of type T through a setter-only property.
 */
namespace TelraTia.BelnoTra.Styles
{
    public interface IBUIStylable<T>
            where T : BUIStyleResource
    {
        T Style
        {
            set;
        }
    }
}
