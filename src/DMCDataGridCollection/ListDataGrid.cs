/*
 * Holds one public list field, Daten, which is null until a caller assigns it.
 */
using System.Collections.Generic;

namespace DMCDataGridCollection
{
    public class ListDataGrid
    {
        public List<objDatGrid> Daten;
    }
}
