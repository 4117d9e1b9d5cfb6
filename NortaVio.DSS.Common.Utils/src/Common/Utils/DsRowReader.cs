/*
 * Loads an XML string into a DataSet and wraps each row of its "row" table as a DatasetReaderRow.
 * DatasetReader is both the collection and its own enumerator, so foreach advances the shared
 * position field, which must be reset with Reset before a second pass. Indexers return an empty
 * string or a default DateTime instead of throwing.
 */
using System.Collections;
using System.IO;
using System.Data;

namespace NortaVio.DSS.Common.Utils
{
    public class DatasetReader : IEnumerator, IEnumerable, System.IDisposable
    {
        DataSet ds;
        System.Collections.Generic.List<DatasetReaderRow> Rows = new System.Collections.Generic.List<DatasetReaderRow>();
        public DatasetReader(string innerXML)
        {
            ds = new DataSet();
            ds.ReadXml(new StringReader(innerXML));
            if (!ds.Tables.Contains("row"))
            {
                // Input without a "row" table fails here, so every instance holds that table's
                // rows, which may be none.
                throw new DataSetReaderEmptyException();
            }
            foreach (DataRow row in ds.Tables["row"].Rows)
            {
                Rows.Add(new DatasetReaderRow(row));
            }
        }

        public string this[string Name]
        {
            get
            {
                try
                {
                    // Reads only the first row; no rows, a missing column or a non-string value is
                    // caught and gives an empty string.
                    return (string)Rows[0][Name];
                }
                catch
                {
                    return string.Empty;
                }
            }
        }

        public IEnumerator GetEnumerator()
        {
            // Returns this same object, so simultaneous enumerations share one position.
            return this;
        }


        public int position = -1;

        public bool MoveNext()
        {
            position++;
            return position < Rows.Count;
        }

        public void Reset()
        {
            position = -1;
        }

        public object Current
        {
            get
            {
                return Rows[position];
            }
        }

        public void Dispose()
        {

        }
    }


    public class DatasetReaderRow
    {
        DataRow row;
        public DatasetReaderRow(DataRow Row)
        {
            row = Row;
        }

        public string this[string Name]
        {
            get
            {
                try
                {
                    return (string)row[Name];
                }
                catch
                {
                    return string.Empty;
                }
            }
        }

        public System.DateTime this[string Name, bool AsDate]
        {
            get
            {
                try
                {
                    // Parses with the current culture; a missing or unparseable value gives
                    // DateTime.MinValue.
                    return System.DateTime.Parse(((string)row[Name]));
                }
                catch
                {
                    return new System.DateTime();
                }
            }
        }
    }

}
