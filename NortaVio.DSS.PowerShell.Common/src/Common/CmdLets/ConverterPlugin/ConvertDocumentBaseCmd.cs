/*
 * Converts a file on disk using the converter plugin manager. It checks that the file exists and
 * has an extension, then looks up a registered document type for that extension that has at least
 * one converter. Each failed check throws ArgumentException before any file is read. The file's
 * bytes go to the manager's Convert with the requested output format, and the result is written
 * next to the input.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Management.Automation;
using NortaVio.DSS.Common.Utils;

namespace NortaVio.DSS.PowerShell.Common.CmdLets.ConverterPlugin
{
    public abstract class ConvertDocumentBaseCmd : PSCmdletBase
    {
        [ValidateNotNull]
        [Parameter(Mandatory = true)]
        public string OutputFileExtension { get; set; }

        [ValidateNotNull]
        [Parameter(Mandatory = false)]
        public string InputFile { get; set; }

        protected override PsConfigurationType ConfigurationType => PsConfigurationType.ConverterPlugin;

        protected virtual string ServiceName => null;

        protected override void ProcessRecordOverride()
        {
            var manager = GetManager<ConverterPluginManager>(ServiceName);

            // InputFile is optional, but File.Exists returns false for null, so a missing value
            // ends here with ArgumentException.
            if( !File.Exists( InputFile ) )
            {
                throw new ArgumentException($"Файл [{InputFile}] не существует.");
            }
            string inputExtension = Path.GetExtension( InputFile );
            if( string.IsNullOrEmpty( inputExtension ) )
            {
                throw new ArgumentException($"Не удалось определить расширение файла [{InputFile}]");
            }
            const int trimDot = 1;
            // Drops the leading dot: "report.docx" gives ".docx", then "docx".
            inputExtension = inputExtension.Substring( trimDot );
            // Matching ignores case, so "DOCX" finds a type registered as "docx".
            var documentType =
                manager.DocumentTypes.FirstOrDefault( x =>
                                                          string.Equals( x.Extension,
                                                                         inputExtension,
                                                                         StringComparison.OrdinalIgnoreCase ) );
            if( documentType == null || !documentType.Converters.Any() )
            {
                throw new ArgumentException($"Не зарегистрировано ни одного плагина с расширением {inputExtension}.");
            }
            var fileContent = File.ReadAllBytes( InputFile );
            var parameters = new Dictionary<string, string>()
            {
                { "OutputFormat", OutputFileExtension },
                { "Template", "&Document" }
            };
            // Convert throws when every converter refuses the document.
            var convertResult = manager.Convert( fileContent, inputExtension, parameters );
            // The output name appends to the full input name: "a.docx" with "pdf" gives
            // "a.docx.pdf", and an existing file of that name is overwritten.
            File.WriteAllBytes( InputFile + "." + OutputFileExtension, convertResult );
        }
    }
}
