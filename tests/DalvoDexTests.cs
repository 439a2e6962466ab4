/*
 * Checks DalvoDex storage: BinaryFile and XmlFile saving objects and loading them back,
 * StorageItem subclasses keeping their public members, DBExcel workbooks in both Excel formats,
 * BraviLia translation tables read from such workbooks, and RenbeDor values kept on disk. Each
 * test instance gets its own temporary directory, made in the constructor and deleted with its
 * contents in Dispose, so tests never share files. The Workbook subclass reaches DBExcel's save
 * methods so tests can write the files that loading and BraviLia then read.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using DalvoDex;
using DalvoDex.Base;
using GemBox.Spreadsheet;
using Xunit;

namespace Tests
{
    public class DalvoDexTests : IDisposable
    {
        /// <summary>
        /// The GUID in the name gives each test class instance, and so each test under xUnit, a
        /// fresh directory.
        /// </summary>
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "DalvoDexTests-" + Guid.NewGuid().ToString("N"));

        /// <summary>
        /// The spreadsheet library's free-mode key, set before any DBExcel is made (the first key wins).
        /// </summary>
        static DalvoDexTests()
        {
            SpreadsheetInfo.SetLicense("FREE-LIMITED-KEY");
        }

        public DalvoDexTests()
        {
            Directory.CreateDirectory(_dir);
        }

        public void Dispose()
        {
            // Deletes recursively, removing every file the test wrote.
            Directory.Delete(_dir, true);
        }

        /// <summary>
        /// An object that saves and loads itself through XmlFile, as OpenFileAsObject(path) expects.
        /// </summary>
        public class XmlItem : XmlFile
        {
            public string Name;
            public int Count;
        }

        /// <summary>
        /// An item that stores its public fields and properties through StorageItem's serialization.
        /// </summary>
        [Serializable]
        public class StoredItem : StorageItem, ISerializable
        {
            public string Name;
            public int Count { get; set; }
            /// <summary>
            /// Twice is derived and read-only, so a loaded value of 14 shows that Count itself was
            /// restored.
            /// </summary>
            public int Twice { get { return Count * 2; } }

            public StoredItem()
            {
            }

            public StoredItem(SerializationInfo info, StreamingContext ctxt)
                : base(info, ctxt)
            {
            }
        }

        /// <summary>
        /// A stored item whose Limit refuses a value below 1, as a newly made one holds.
        /// </summary>
        [Serializable]
        public class LimitedItem : StorageItem, ISerializable
        {
            private int _limit;
            public int Limit
            {
                get { return _limit; }
                // A new LimitedItem holds 0, which this setter refuses, so restoring that saved
                // value on load throws.
                set { if (value < 1) throw new ArgumentOutOfRangeException("value"); _limit = value; }
            }

            public LimitedItem()
            {
            }

            public LimitedItem(SerializationInfo info, StreamingContext ctxt)
                : base(info, ctxt)
            {
            }
        }

        /// <summary>
        /// A stored item whose Share cannot be read while Parts is 0.
        /// </summary>
        [Serializable]
        public class SharedItem : StorageItem, ISerializable
        {
            public int Parts;
            /// <summary>
            /// Reading Share while Parts is 0 divides by zero; the test expects this to surface as
            /// a SerializationException on save.
            /// </summary>
            public int Share { get { return 100 / Parts; } }

            public SharedItem()
            {
            }

            public SharedItem(SerializationInfo info, StreamingContext ctxt)
                : base(info, ctxt)
            {
            }
        }

        /// <summary>
        /// A workbook that saves, as BraviLia's maker would write it, through DBExcel's own save paths.
        /// </summary>
        private class Workbook : DBExcel
        {
            public Workbook(object fileInfo, FileTypes type)
                : base(fileInfo, type)
            {
            }

            /// <summary>
            /// FileTypes.XLS saves in the older format and any other type as XLSX.
            /// </summary>
            public void Save(string path, FileTypes type)
            {
                if (type == FileTypes.XLS)
                    SaveXLSDatabase(path);
                else
                    SaveXLSXDatabase(path);
            }
        }

        [Fact]
        public void BinaryFileSavesAndLoadsAnObjectByPathWithItsFileType()
        {
            string path = Path.Combine(_dir, "settings");
            // The path has no extension; saving appends .bin, and this load is given the full
            // name.
            new BinaryFile().SaveObjectToFile(new List<int> { 1, 2, 3 }, path);

            Assert.True(File.Exists(path + ".bin"));
            Assert.Equal(new List<int> { 1, 2, 3 }, new BinaryFile().OpenFileAsObject(path + ".bin"));
        }

        [Fact]
        public void StorageItemKindsKeepTheirPublicMembersThroughBinaryFile()
        {
            string path = Path.Combine(_dir, "item");
            StoredItem item = new StoredItem { Name = "inverter", Count = 7, FileType = "item" };
            new BinaryFile().SaveObjectToFile(item, path);

            // Loaded by the bare path, while the first test passed the .bin name; both forms find
            // the file.
            StoredItem loaded = (StoredItem)new BinaryFile().OpenFileAsObject(path);
            Assert.Equal("inverter", loaded.Name);
            Assert.Equal(7, loaded.Count);
            Assert.Equal(14, loaded.Twice);
            Assert.Equal("item", loaded.FileType);
        }

        [Fact]
        public void BinaryFileLoadsOnlyTheTypesItStores()
        {
            string path = Path.Combine(_dir, "file");
            // The FileInfo is written, but loading it gives null because the loader returns only
            // the types it stores.
            new BinaryFile().SaveObjectToFile(new FileInfo(path), path);

            Assert.True(File.Exists(path + ".bin"));
            Assert.Null(new BinaryFile().OpenFileAsObject(path));
        }

        [Fact]
        public void StorageFailuresReachTheCaller()
        {
            string missing = Path.Combine(_dir, "missing", "settings");
            // A missing directory surfaces from both savers as DirectoryNotFoundException instead
            // of being swallowed.
            Assert.Throws<DirectoryNotFoundException>(() => new BinaryFile().SaveObjectToFile(new List<int> { 1 }, missing));
            Assert.Throws<DirectoryNotFoundException>(() => new XmlFile().SaveObjectToFile(new List<int> { 1 }, missing));

            Assert.Throws<SerializationException>(() => new BinaryFile().SaveObjectToFile(new SharedItem(), Path.Combine(_dir, "shared")));

            string limited = Path.Combine(_dir, "limited");
            // The save succeeds, but the load gives null because the Limit setter throws on the
            // saved 0.
            new BinaryFile().SaveObjectToFile(new LimitedItem(), limited);
            Assert.True(File.Exists(limited + ".bin"));
            Assert.Null(new BinaryFile().OpenFileAsObject(limited));
        }

        [Fact]
        public void XmlFileSavesAndLoadsItselfByPath()
        {
            string path = Path.Combine(_dir, "item");
            XmlItem item = new XmlItem { Name = "inverter", Count = 7 };
            // An XmlFile subclass saves itself; the file gets .xml and loads through a fresh
            // instance.
            item.SaveObjectToFile(item, path);

            Assert.True(File.Exists(path + ".xml"));
            XmlItem loaded = (XmlItem)new XmlItem().OpenFileAsObject(path);
            Assert.Equal("inverter", loaded.Name);
            Assert.Equal(7, loaded.Count);
        }

        [Fact]
        public void StorageErrorsAreSwallowedAndGiveNull()
        {
            string path = Path.Combine(_dir, "other");
            // Loading a file that does not exist gives null from both kinds, as does loading an
            // XML file holding a List<int> as an XmlItem.
            Assert.Null(new BinaryFile().OpenFileAsObject(path));
            Assert.Null(new XmlItem().OpenFileAsObject(path));

            new XmlFile().SaveObjectToFile(new List<int> { 1 }, path);
            Assert.True(File.Exists(path + ".xml"));
            Assert.Null(new XmlItem().OpenFileAsObject(path));
        }

        [Theory]
        [InlineData(FileTypes.XLS, "book.xls")]
        [InlineData(FileTypes.XLSX, "book.xlsx")]
        public void DBExcelWritesAndReadsCellsRowsAndWorksheets(FileTypes type, string name)
        {
            string path = Path.Combine(_dir, name);
            // A null fileInfo makes an empty workbook, while the same constructor given a path
            // loads that file.
            Workbook book = new Workbook(null, type);
            Assert.True(book.AddWorkSheet("First"));
            // Sheets can be addressed by index or by name; the arguments go sheet, row, column.
            book.SetCell(0, 0, 0, "name");
            book.SetCell("First", 0, 1, 42);
            book.SetRow(0, 1, new object[] { "a", "b", true });
            Assert.True(book.AddWorkSheet("Second"));
            book.SetRow("Second", 2, new object[] { "far", 1.5 });
            book.Save(path, type);

            Workbook loaded = new Workbook(path, type);
            Assert.Equal("name", loaded.GetCell(0, 0, 0));
            // Numbers come back as double, so 42 is read as 42.0.
            Assert.Equal(42.0, loaded.GetCell("First", 0, 1));
            Assert.Equal(new object[] { "a", "b", true }, loaded.GetRow(0, 1));
            Assert.Equal(new object[] { "far", 1.5 }, loaded.GetRow("Second", 2));
            Assert.Equal("far", loaded.GetCell(1, 2, 0));
        }

        [Fact]
        public void DBExcelRowsEndAtTheFirstEmptyCellAndWhatCannotBeStoredIsIgnored()
        {
            Workbook book = new Workbook(null, FileTypes.XLSX);
            book.AddWorkSheet("Sheet");
            // The gap at column 1 ends the row, so column 2 never shows in GetRow. Setting column
            // 0 to null is ignored, leaving "kept".
            book.SetCell("Sheet", 0, 0, "kept");
            book.SetCell("Sheet", 0, 2, "after a gap");
            book.SetCell("Sheet", 0, 0, null);
            Assert.Equal(new object[] { "kept" }, book.GetRow("Sheet", 0));
            // Row 1 has no cells, so GetRow gives null rather than an empty array.
            Assert.Null(book.GetRow(0, 1));

            // 16385 cells is one more than the 16384 columns of an XLSX sheet; the whole row is
            // ignored, so even its first cell stays empty.
            book.SetRow(0, 1, Enumerable.Repeat<object>("x", 16385).ToArray());
            Assert.Null(book.GetCell(0, 1, 0));

            // A missing sheet name, sheet index 1 in a one-sheet book and a negative index all
            // give null.
            Assert.Null(book.GetCell("Missing", 0, 0));
            Assert.Null(book.GetCell(1, 0, 0));
            Assert.Null(book.GetRow(-1, 0));
        }

        private string WriteTranslationTable(bool languagesEnd = true, bool translationsEnd = true)
        {
            // The flags are part of the file name so each variant gets its own file.
            string path = Path.Combine(_dir, "translations" + languagesEnd + translationsEnd + ".xlsx");
            Workbook book = new Workbook(null, FileTypes.XLSX);
            book.AddWorkSheet("LANGUAGES");
            book.SetRow("LANGUAGES", 0, new object[] { "ID", "LANGUAGE" });
            book.SetCell("LANGUAGES", 1, 1, "English");
            book.SetCell("LANGUAGES", 2, 1, "Italiano");
            if (languagesEnd)
                book.SetRow("LANGUAGES", 3, new object[] { "*/", "Deutsch" });
            book.AddWorkSheet("TRANSLATIONS");
            book.SetRow("TRANSLATIONS", 0, new object[] { "KEY", "English", "Italiano" });
            book.SetRow("TRANSLATIONS", 1, new object[] { "HELLO", "Hello", "Ciao" });
            book.SetRow("TRANSLATIONS", 2, new object[] { "//NOTE", "a note", "una nota" });
            book.SetRow("TRANSLATIONS", 4, new object[] { "BYE", "Bye", "" });
            if (translationsEnd)
                book.SetRow("TRANSLATIONS", 5, new object[] { "*/" });
            book.SetRow("TRANSLATIONS", 6, new object[] { "AFTER", "After", "Dopo" });
            book.Save(path, FileTypes.XLSX);
            return path;
        }

        /// <summary>
        /// Makes the table on a worker, failing if it has not finished after a minute (a loop that never ends).
        /// </summary>
        private static BraviLia OpenTable(string path)
        {
            // Runs on a worker so that a load which never returns fails after a minute instead of
            // hanging the test run.
            Task<BraviLia> open = Task.Run(() => new BraviLia(path));
            Assert.True(open.Wait(TimeSpan.FromMinutes(1)), "the table was still loading");
            return open.Result;
        }

        [Fact]
        public void BraviLiaTranslatesAKeyIntoTheSelectedLanguage()
        {
            BraviLia table = new BraviLia(WriteTranslationTable());
            table.SelectedLanguage = "Italiano";

            Assert.Equal(new List<string> { "English", "Italiano" }, table.GetLanguages());
            Assert.Equal("Ciao", table["HELLO"]);
            // An unknown key translates to itself.
            Assert.Equal("UNKNOWN", table["UNKNOWN"]);
        }

        [Fact]
        public void BraviLiaSkipsCommentsStopsAtTheEndMarkerAndFallsBackToTheKey()
        {
            BraviLia table;
            using (FileStream file = File.OpenRead(WriteTranslationTable()))
            {
                table = new BraviLia(file);
            }

            // With no language selected yet, the key itself is returned.
            Assert.Equal("HELLO", table["HELLO"]);
            table.SelectedLanguage = "Deutsch";
            Assert.Equal("HELLO", table["HELLO"]);
            table.SelectedLanguage = "English";
            Assert.Equal("Hello", table["HELLO"]);
            Assert.Equal("//NOTE", table["//NOTE"]);
            Assert.Equal("AFTER", table["AFTER"]);
            table.SelectedLanguage = "Italiano";
            Assert.Equal("BYE", table["BYE"]);
        }

        [Fact]
        public void BraviLiaReadsSheetsWithoutTheEndMarkerOrMissingToTheirLastRow()
        {
            // Without end markers both sheets are read to their last row: the languages still stop
            // at Italiano, and AFTER now translates.
            BraviLia table = OpenTable(WriteTranslationTable(languagesEnd: false));
            table.SelectedLanguage = "Italiano";
            Assert.Equal(new List<string> { "English", "Italiano" }, table.GetLanguages());
            Assert.Equal("Ciao", table["HELLO"]);

            table = OpenTable(WriteTranslationTable(translationsEnd: false));
            table.SelectedLanguage = "Italiano";
            Assert.Equal("Ciao", table["HELLO"]);
            Assert.Equal("Dopo", table["AFTER"]);

            // A languages sheet with no header and no translations sheet still yields its one
            // language, and every key falls back to itself.
            string path = Path.Combine(_dir, "languages.xlsx");
            Workbook book = new Workbook(null, FileTypes.XLSX);
            book.AddWorkSheet("LANGUAGES");
            book.SetCell("LANGUAGES", 1, 1, "English");
            book.Save(path, FileTypes.XLSX);
            table = OpenTable(path);
            table.SelectedLanguage = "English";
            Assert.Equal(new List<string> { "English" }, table.GetLanguages());
            Assert.Equal("HELLO", table["HELLO"]);

            // A workbook with neither sheet gives no languages.
            path = Path.Combine(_dir, "other.xlsx");
            book = new Workbook(null, FileTypes.XLSX);
            book.AddWorkSheet("OTHER");
            book.Save(path, FileTypes.XLSX);
            Assert.Empty(OpenTable(path).GetLanguages());
        }

        [Fact]
        public void RenbeDorKeepsValuesOnDiskAcrossInstances()
        {
            // Each value is written through its own instance and read through a third, so both
            // must have been stored in the directory; a key never written reads as null.
            new RenbeDor(_dir)["port"] = "COM3";
            new RenbeDor(_dir)["baud"] = 115200;

            RenbeDor settings = new RenbeDor(_dir);
            Assert.Equal("COM3", settings["port"]);
            Assert.Equal(115200, settings["baud"]);
            Assert.Null(settings["missing"]);
        }
    }
}
