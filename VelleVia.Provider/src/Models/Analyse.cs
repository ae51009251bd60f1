/*
 * Holds an analysis Id and Name; both start null.
 */
namespace VelleVia.Provider.Models
{
    public class Analyse
    {
        public Analyse()
        {
        }

        public string Id { get; set; }
        public string Name { get; set; }
    }
}
