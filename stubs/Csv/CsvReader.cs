// Stand-in for LumenWorks.Framework.IO.Csv (CsvReader), handing on to the CsvHelper package's CsvParser.
using System.Globalization;
using System.IO;
using CsvHelper;
using CsvHelper.Configuration;

namespace LumenWorks.Framework.IO.Csv
{
    public class CsvReader
    {
        private readonly CsvParser parser;
        private bool hasHeaders;

        // Like LumenWorks' defaults: ',' delimiter, '"' quotes, '#' comment lines, blank lines
        // skipped, spaces around unquoted values trimmed.
        public CsvReader(TextReader reader, bool hasHeaders)
        {
            CsvConfiguration config = new CsvConfiguration(CultureInfo.InvariantCulture)
            {
                Delimiter = ",",
                AllowComments = true,
                Comment = '#',
                IgnoreBlankLines = true,
                TrimOptions = TrimOptions.Trim,
            };
            parser = new CsvParser(reader, config);
            this.hasHeaders = hasHeaders;
        }

        // Moves to the next data record; the header record, when there is one, is read first and skipped.
        public bool ReadNextRecord()
        {
            if (hasHeaders)
            {
                hasHeaders = false;
                if (!parser.Read())
                    return false;
            }
            return parser.Read();
        }

        // Field of the current record by column index.
        public string this[int field]
        {
            get
            {
                return parser[field];
            }
        }
    }
}
