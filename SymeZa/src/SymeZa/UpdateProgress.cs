/*
 * Plain mutable holder for a count, a total and a percentage.
 */
namespace SymeZa
{
    public class UpdateProgress
    {
        public int Count;

        public int Total;

        /// <summary>
        /// Set separately; nothing here derives it from Count and Total.
        /// </summary>
        public double Percentage;
    }
}
