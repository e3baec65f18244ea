/*
 * Holds the fixed list of T-shirt size codes, filled in the constructor.
 */
using System.Collections.Generic;

namespace EllaBex.Models
{
    public class TshirtSize
    {
        public List<string> TamanhosCamisetas { get; set; }
        public TshirtSize()
        {
            TamanhosCamisetas = new List<string>() { "P", "M", "G" };
        }
    }
}
