/*
 * Holds one grid row as three text columns and renders it as a tab-separated line.
 */
namespace DMCDataGridCollection
{
    /// <summary>
    /// parameter in der datagridview 
    /// </summary>
    public class objDatGrid
    {
        public  string Beschreibung { get; set; }
        public  string Daten { get; set; }
        public string Bemerkung { get; set; }

        public override string ToString()
        {
            // Every column, the last included, ends with a tab, and a null property concatenates
            // as empty text.
            return Beschreibung + "\t" + Daten + "\t" + Bemerkung +'\t';
        }
    }

}
