/*
 * Holds a single text value in a settable property.
 */
namespace Calrotra.Models
{
    public class Model1
    {
        public string Text { get; set; }
    }
}
