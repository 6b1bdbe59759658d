/*
 * Reads a zipped .js4m package, whose path comes from FolderN and FileN, and shows what it holds:
 * flowsheet names, unit parameters and per-stream results. Each button relies on what the one
 * before it filled in. ReadFileName_Click lists flowsheets from systems.json, and
 * FSN_SelectionChanged then sets the engine name. ReadB_Click uses that flowsheet and engine to
 * list component slates from ThermoData.xml and streams from the flowsheet JSON. ReadIC_Click uses
 * the chosen slate and streams to read component names from the engine's .slb entry and stream
 * values from the aic.<number> entries. Entries are extracted to temporary files in the working
 * directory and parsed there, and results are also written there as CSV files.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.IO.Compression;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Xml;

namespace DYNSIMTool
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Pairs each flowsheet name from systems.json with its engine name. ReadFileName_Click
        /// fills it, and FSN_SelectionChanged reads it.
        /// </summary>
        public List<engdict> engd = new List<engdict>();
        /// <summary>
        /// Pairs each STREAM object of the flowsheet with its slate name. ReadB_Click fills it, and
        /// CompSlateList_SelectionChanged filters StList with it.
        /// </summary>
        public List<stdict> streamdict = new List<stdict>();
        /// <summary>
        /// Pairs component numbers with component names, from the Component lines of the .slb
        /// entry. The slate's number lists are resolved to names through it.
        /// </summary>
        public List<compl> compdict = new List<compl>();
        public List<compsl> compsdict = new List<compsl>();
        /// <summary>
        /// Names of the selected slate's components, in the order the slate lists them. This order
        /// sets the Z keys, the rows of the value matrix and the Z(...) grid columns.
        /// </summary>
        public List<string> compnamesdict = new List<string>();
        /// <summary>
        /// Component count read from the line after the matching CompSlate header. The slate scan
        /// stops once compnamesdict holds this many names.
        /// </summary>
        public int compN;

        public MainWindow()
        {
            InitializeComponent();
            // These strings are compared with the class field of each flowsheet object, so they
            // must match the JSON values exactly, including case.
            lbtype.Items.Add("SOURCE");
            lbtype.Items.Add("SINK");
            lbtype.Items.Add("VALVE");
            lbtype.Items.Add("PIPE");
            lbtype.Items.Add("PUMP");
            lbtype.Items.Add("DRUM");
            lbtype.Items.Add("PID");
            lbtype.Items.Add("TRANSMITTER");
            lbtype.Items.Add("TOWER");
            lbtype.Items.Add("UTILITYEXCHANGER");
            lbtype.Items.Add("RELIEFVALVE");
            lbtype.Items.Add("MOTOR");
            lbtype.Items.Add("STREAM");
            lbtype.SelectedIndex = 0;
        }

        /// <summary>
        /// Maps a flowsheet name to the engine that runs it.
        /// </summary>
        public class engdict
        {
            public string fsname { get; set; }
            public string engname { get; set; }
        }

        /// <summary>
        /// Maps a stream name to the slate named in its first parameter.
        /// </summary>
        public class stdict
        {
            public string streamname { get; set; }
            public string slatename { get; set; }
        }

        /// <summary>
        /// Maps a component number to its name.
        /// </summary>
        public class compl
        {
            public string cnum { get; set; }
            public string cname { get; set; }
        }

        /// <summary>
        /// Maps a slate number to its slate name.
        /// </summary>
        public class compsl
        {
            public string cnum { get; set; }
            public string csname { get; set; }
        }

        /// <summary>
        /// Fills CompSlateList with the slate names for the engine in ENGINEN, and fills the
        /// parameter grid with the flowsheet objects of the class chosen in lbtype. Needs a
        /// flowsheet selected in FSN and an engine name in ENGINEN.
        /// </summary>
        private void ReadB_Click(object sender, RoutedEventArgs e)
        {
            // If the clear removes a selected item, CompSlateList_SelectionChanged runs while
            // streamdict still holds the old streams. It finds no selected slate and adds nothing
            // to StList.
            CompSlateList.Items.Clear();
            streamdict.Clear();

            // JSファイルを指定して解凍し、コンポジション情報を取得
            using (ZipArchive archive = ZipFile.OpenRead(FolderN.Text + "\\" + FileN.Text + ".js4m"))
            {
                foreach (ZipArchiveEntry entry in archive.Entries)
                {
                    if (entry.Name == "ThermoData.xml")
                    {
                        // The entry is written to t1.xml in the working directory, overwriting any
                        // earlier copy, and deleted once parsed.
                        entry.ExtractToFile("t1.xml", true); // 解凍

                        string xmlpath = "t1.xml";
                        XmlDocument xDoc = new XmlDocument();
                        try
                        {
                            xDoc.Load(xmlpath);
                        }
                        catch
                        {
                            errorlog("Can't load ThemoData.xml file");
                            return;
                        }

                        // Walks the children of the document's second top-level node, which is the
                        // root element when an XML declaration comes first. Each child whose first
                        // attribute equals the engine name, ignoring case, contributes the inner
                        // text of each node under its first child as a slate name.
                        foreach (XmlNode node1 in xDoc.ChildNodes[1])
                        {
                            if (node1.Attributes[0].Value.ToLower() == ENGINEN.Text.ToLower())
                            {
                                foreach (XmlNode node2 in node1.ChildNodes.Item(0))
                                {
                                    CompSlateList.Items.Add(node2.InnerText);
                                }
                            }
                        }
                        // Selecting a slate raises CompSlateList_SelectionChanged, which rebuilds
                        // StList from streamdict as it stands at that moment.
                        CompSlateList.SelectedIndex = 0;

                        File.Delete(xmlpath);

                    }
                    // The flowsheet's JSON entry is named after the flowsheet selected in FSN.
                    if (entry.Name == FSN.SelectedItem.ToString() + ".json")
                    {
                        entry.ExtractToFile("FS.json", true);

                        //解凍したファイルの読み取り
                        string filePath = "FS.json";
                        if (!File.Exists(filePath))
                        {
                            errorlog("'" + filePath + "' is not existing");
                        }

                        FlowSheetS element;
                        try
                        {
                            element = JsonConvert.DeserializeObject<FlowSheetS>(File.ReadAllText(filePath));
                        }
                        catch
                        {
                            errorlog("Can't convert Json file");
                            return;
                        }

                        List<datas> datasdict = new List<datas>();
                        List<List<string>> csvrows = new List<List<string>>();
                        StList.Items.Clear();

                        // One pass over the objects does two jobs. Objects of the lbtype class add
                        // one grid row and one CSV row per parameter, and STREAM objects are
                        // collected as well, whatever class is chosen.
                        for (int i = 0; i <= element.Objects.Length - 1; i++)
                        {
                            if (element.Objects[i].Class == lbtype.SelectedItem.ToString())
                            {
                                for (int j = 0; j <= element.Objects[i].Params.Length - 1; j++)
                                {
                                    datasdict.Add(new datas { UnitName = element.Objects[i].Name, ParamName = element.Objects[i].Params[j].Name, Assignment = element.Objects[i].Params[j].Asgmt });

                                    // Unnamed objects still get grid rows but are left out of the
                                    // CSV.
                                    if (element.Objects[i].Name != null)
                                    {
                                        csvrows.Add(new List<string> { element.Objects[i].Name, element.Objects[i].Params[j].Name, element.Objects[i].Params[j].Asgmt });
                                    }
                                }
                            }

                            if (element.Objects[i].Class == "STREAM")
                            {
                                StList.Items.Add(element.Objects[i].Name);
                                // The first parameter's assignment is taken as the stream's slate
                                // name. CompSlateList_SelectionChanged later compares it with the
                                // slate names read from ThermoData.xml.
                                streamdict.Add(new stdict { streamname = element.Objects[i].Name, slatename = element.Objects[i].Params[0].Asgmt });
                            }
                        }

                        // Changing the selection runs CompSlateList_SelectionChanged again, which
                        // rebuilds StList with only the streams whose slate equals the newly
                        // selected one.
                        CompSlateList.SelectedIndex = 1;

                        objs.ItemsSource = datasdict;
                        // All streams are preselected so that ReadIC_Click reads every listed
                        // stream unless the user narrows the choice.
                        StList.SelectAll();

                        // Writes result_<TYPE>.csv into the working directory, for example
                        // result_PUMP.csv, and replaces any earlier file of that name. Each row
                        // holds a unit name, a parameter name and its assignment.
                        using (CsvWriter csv = new CsvWriter("result_"+ lbtype.SelectedItem.ToString() + ".csv"))
                        {
                            csv.Write(csvrows);
                        }
                    }
                }
            }
            System.Console.WriteLine("");
        }

        /// <summary>
        /// Builds a table of F, H, P, T, W and per-component Z values for each selected stream and
        /// writes it to result.csv. It makes two passes over the package. The first reads the
        /// engine's .slb entry to learn which components the selected slate holds. The second reads
        /// the aic.&lt;ICnum&gt; entries to find each stream value by key.
        /// </summary>
        private void ReadIC_Click(object sender, RoutedEventArgs e)
        {
            compdict.Clear();
            compsdict.Clear();
            compnamesdict.Clear();
            dgst.ItemsSource = null;

            if (StList.SelectedItems.Count == 0)
            {
                MessageBox.Show("Please select the stream data");
            }

            // JSファイルを指定して解凍し、コンポジション情報を取得
            string pkgfilepath = FolderN.Text + "\\" + FileN.Text + ".js4m";
            using (ZipArchive archive = ZipFile.OpenRead(pkgfilepath))
            {
                foreach (ZipArchiveEntry entry in archive.Entries)
                {
                    // Only the .slb entry named after the engine in ENGINEN is read for component
                    // and slate definitions.
                    if (entry.Name == ENGINEN.Text + ".slb")
                    {
                        entry.ExtractToFile("comps.txt", true); // 解凍

                        //解凍したファイルの読み取り
                        string compfile = "comps.txt";
                        if (!File.Exists(compfile))
                        {
                            errorlog("'" + compfile + "' is not existing");
                        }
                        // The .slb text is decoded as Shift-JIS. Tokens are split on both the
                        // ASCII space and the full-width space U+3000.
                        Encoding sjisEnc = Encoding.GetEncoding("shift_jis");
                        // ファイルを1行ずつ読み込む
                        string[] lines;
                        try
                        {
                            lines = File.ReadAllLines(compfile, sjisEnc);
                        }
                        catch
                        {
                            errorlog("'" + compfile + "' not existing");
                            return;
                        }

                        for (int i = 0; i < lines.Length; i++){

                            string[] tokens = lines[i].Split(new string[] { " ", "　" }, StringSplitOptions.RemoveEmptyEntries);
                            if (tokens.Length == 0)
                            {
                                continue;
                            }

                            // A line such as "Component 3 WATER" adds number "3" with name
                            // "WATER". Component lines must come before the matching CompSlate
                            // header, because slate numbers are looked up only in the components
                            // collected so far.
                            if (tokens[0] == "Component")
                            {
                                compdict.Add(new compl { cnum = tokens[1], cname = tokens[2] });
                            }
                            else if (tokens[0] == "CompSlate")
                            {
                                compsdict.Add(new compsl { cnum = tokens[1], csname = tokens[2] });

                                // Only the slate chosen in CompSlateList is expanded into
                                // component names. Other CompSlate lines are recorded and passed
                                // over.
                                if(tokens[2] == CompSlateList.SelectedItem.ToString())
                                {

                                    // The line after a matching CompSlate header starts with the
                                    // component count. The lines after that list component
                                    // numbers, and the scan stops once that many components are
                                    // found, at the next CompSlate or MethodSlate header, at the
                                    // end of the file, or after 98 lines.
                                    string[] cells = lines[i + 1].Split(new string[] { " ", "　" }, StringSplitOptions.RemoveEmptyEntries);
                                    compN = int.Parse(cells[0]);

                                    for (int l = 2; l < 100 && i + l < lines.Length && compnamesdict.Count < compN; l++)
                                    {
                                        // RemoveEmptyEntries turns a blank line into an empty
                                        // array, so blank lines are skipped here and above.
                                        string[] slatetokens = lines[i + l].Split(new string[] { " ", "　" }, StringSplitOptions.RemoveEmptyEntries);
                                        if (slatetokens.Length == 0)
                                        {
                                            continue;
                                        }

                                        if (slatetokens[0] == "CompSlate" || slatetokens[0] == "MethodSlate")
                                        {
                                            break;
                                        }
                                        

                                        // Every token on a slate line is checked against every
                                        // known component number. A line "1 4 7" therefore adds
                                        // the names for 1, 4 and 7 in that order. Numbers with no
                                        // Component line add nothing.
                                        for (int w = 0; w < slatetokens.Length; w++)
                                        {
                                            for (int m = 0; m < compdict.Count; m++)
                                            {
                                                if (slatetokens[w] == compdict[m].cnum)
                                                {
                                                    compnamesdict.Add(compdict[m].cname);
                                                }
                                            }
                                        }
                                        
                                    }

                                    

                                }
                            }

                            // The first MethodSlate header ends the whole file scan. Lines after
                            // it are never read.
                            if (tokens[0] == "MethodSlate")
                            {
                                break;
                            }
                        }
                        Console.WriteLine("");
                    }

                    // File.Delete does not throw when the file is missing, so this line runs
                    // harmlessly after every entry, not only after the .slb one.
                    File.Delete("comps.txt");
                }
            }

            using (ZipArchive archive = ZipFile.OpenRead(pkgfilepath))
            {
                foreach (ZipArchiveEntry entry in archive.Entries)
                {

                    var entryname = entry.FullName.Split('/');
                    // Picks entries whose top-level folder is "aic." followed by the number in
                    // ICnum, for example aic.2/…, and skips the SimExecutive entry inside it.
                    if (entryname[0] == "aic." + ICnum.Text && entryname[1] != "SimExecutive")
                    {
                        entry.ExtractToFile(ENGINEN.Text + ".txt", true); // 解凍

                        //解凍したファイルの読み取り
                        string filePath = ENGINEN.Text + ".txt";
                        if (!File.Exists(filePath))
                        {
                            errorlog("'" + filePath + "' is not existing");
                        }
                        // The aic entry is decoded as Shift-JIS, like the .slb entry.
                        Encoding sjisEnc = Encoding.GetEncoding("shift_jis");
                        // ファイルを1行ずつ読み込む
                        string[] lines;
                        try
                        {
                            lines = File.ReadAllLines(filePath, sjisEnc);
                        }
                        catch
                        {
                            errorlog("'" + filePath + "' not existing");
                            return;
                        }


                        // Builds keys in blocks of 5 + component count per stream: F, H, P, T, W,
                        // then one Z[name] key per component. The block order must match the field
                        // rows of the values matrix.
                        List<string> keys = new List<string>();
                        for (int i = 0; i < StList.SelectedItems.Count; i++)
                        {
                            keys.Add(StList.SelectedItems[i].ToString() + ".F");
                            keys.Add(StList.SelectedItems[i].ToString() + ".H");
                            keys.Add(StList.SelectedItems[i].ToString() + ".P");
                            keys.Add(StList.SelectedItems[i].ToString() + ".T");
                            keys.Add(StList.SelectedItems[i].ToString() + ".W");
                            for (int j = 0; j < compnamesdict.Count; j++)
                            {
                                keys.Add(StList.SelectedItems[i].ToString() + ".Z[" + compnamesdict[j] + "]");
                            }
                        }

                        // Rows are fields and columns are streams. A cell stays null when no line
                        // in the entry carries its key.
                        string[,] values = new string[(5 + compnamesdict.Count),StList.SelectedItems.Count];

                        foreach (string line in lines)
                        {
                            // Split() with no arguments splits on whitespace, so a line reads as
                            // key then value, for example "S1.T 350.2".
                            string[] columns = line.Split();
                            foreach (string key in keys)
                            {
                                if (columns.Length > 1)
                                {
                                    if (key == columns[0])
                                    {
                                        int keyindex = keys.IndexOf(columns[0]);
                                        // Each selected stream owns a block of (5 + component
                                        // count) consecutive entries in keys, so the index
                                        // divides into a stream column and a field row. With 3
                                        // components a block is 8 wide: index 13 gives stream 1,
                                        // field 5, which is Z of the first component.
                                        int streamindex = keyindex / (5 + compnamesdict.Count);
                                        int fieldindex = keyindex % (5 + compnamesdict.Count) ;

                                        values[fieldindex, streamindex] = columns[1];
                                    }
                                }
                            }
                        }

                        var datatable = new DataTable();
                        datatable.Columns.Add("Stream", typeof(string));
                        datatable.Columns.Add("F");
                        datatable.Columns.Add("H");
                        datatable.Columns.Add("P");
                        datatable.Columns.Add("T");
                        datatable.Columns.Add("W");
                        for (int i = 0; i < compnamesdict.Count; i++)
                            datatable.Columns.Add("Z(" + compnamesdict[i] + ")", typeof(string));

                        for (int i = 0; i < StList.SelectedItems.Count; i++)
                        {
                            var streamrow = datatable.NewRow();
                            streamrow["Stream"]      = StList.SelectedItems[i].ToString();
                            // Values are parsed as doubles and reformatted. F and W keep four
                            // decimals, and H, P and T keep two.
                            streamrow["F"]    = double.Parse(values[0, i]).ToString("0.0000");
                            streamrow["H"]    = double.Parse(values[1, i]).ToString("0.00");
                            streamrow["P"]    = double.Parse(values[2, i]).ToString("0.00");
                            streamrow["T"]    = double.Parse(values[3, i]).ToString("0.00");
                            streamrow["W"]    = double.Parse(values[4, i]).ToString("0.0000");
                            for (int j = 0; j < compnamesdict.Count; j++)
                            {
                                // Field row 5 + j holds component j. The seven-decimal format
                                // rounds, so 0.12345678 is shown as 0.1234568.
                                streamrow[6 + j] = double.Parse(values[5 + j, i]).ToString("0.0000000");
                            }


                            datatable.Rows.Add(streamrow);
                        }

                        // When more than one aic entry matches, each one rebuilds the grid and
                        // rewrites result.csv, so what remains comes from the last entry
                        // processed.
                        dgst.ItemsSource = datatable.DefaultView;

                        //ファイルを削除する
                        File.Delete(filePath);

                        // result.csv is overwritten, not appended, and is encoded in Shift-JIS.
                        StreamWriter writer = new StreamWriter("result.csv", false, sjisEnc);

                        //DataTableの列数を取得
                        int colCnt = datatable.Columns.Count, n = colCnt - 1;
                        string buf;

                        //DataGridのFieldNameを取得
                        for (var col = 0; col < colCnt; col++)
                        {
                            // Captions default to the column names, so the header reads Stream, F,
                            // H, P, T, W and then Z(name) for each component.
                            buf = datatable.Columns[col].Caption;
                            buf = this.EncloseDoubleQuotesIfNeed(buf);

                            writer.Write(buf);    //取得したFieldNameを「,」で区切って表示する
                            if (n > col)
                                writer.Write(',');
                        }
                        writer.Write("\r\n");

                        // DataGridからデータを指定して取得
                        foreach (DataRow row in datatable.Rows)
                        {
                            for (var col = 0; col < colCnt; col++)
                            {
                                // CellValueを文字列として出力
                                buf = row[col].ToString();
                                buf = this.EncloseDoubleQuotesIfNeed(buf);

                                writer.Write(buf);    //取得したデータを「,」で区切って表示する
                                if (n > col)
                                    writer.Write(',');
                            }
                            writer.Write("\r\n");
                        }

                        writer.Close();
                    }
                }
            }
            Console.WriteLine("error");
        }

        /// <summary>
        /// Quotes a CSV field only when NeedEncloseDoubleQuotes finds a character or edge that
        /// would break an unquoted field.
        /// </summary>
        private String EncloseDoubleQuotesIfNeed(string field)
        {
            if (NeedEncloseDoubleQuotes(field))
            {
                return EncloseDoubleQuotes(field);
            }
            return field;
        }

        /// <summary>
        /// Doubles each embedded quote, then wraps the whole field in quotes, so a"b becomes
        /// "a""b".
        /// </summary>
        private String EncloseDoubleQuotes(string field)
        {
            if (field.IndexOf('"') > -1)
            {
                field = field.Replace("\"", "\"\"");
            }
            return "\"" + field + "\"";
        }

        /// <summary>
        /// True when the field holds a quote, comma, CR or LF, or starts or ends with a space or
        /// tab. " x" is quoted, and "x y" is not.
        /// </summary>
        private bool NeedEncloseDoubleQuotes(string field)
        {
            return field.IndexOf('"') > -1
                || field.IndexOf(',') > -1
                || field.IndexOf('\r') > -1
                || field.IndexOf('\n') > -1
                || field.StartsWith(" ")|| field.StartsWith("\t") 
                || field.EndsWith(" ")|| field.EndsWith("\t");
        }

        /// <summary>
        /// Shows the message in a box with a support contact line appended.
        /// </summary>
        private void errorlog(string s)
        {
            MessageBox.Show(s + " \r\n Error. Please contact to tool.support@contact.example");
        }

        /// <summary>
        /// Fills FSN with the flowsheet names from systems.json and records each flowsheet's engine
        /// in engd.
        /// </summary>
        private void ReadFileName_Click(object sender, RoutedEventArgs e)
        {
            // FSN is cleared before engd. If the clear raises FSN_SelectionChanged, the handler
            // sees the old entries and returns at its null-selection check.
            FSN.Items.Clear();
            engd.Clear();

            using (ZipArchive archive = ZipFile.OpenRead(FolderN.Text + "\\" + FileN.Text + ".js4m"))
            {
                foreach (ZipArchiveEntry entry in archive.Entries)
                {
                    if (entry.Name == "systems.json")
                    {
                        entry.ExtractToFile("systems.json", true);

                        //解凍したファイルの読み取り
                        string filePath = "systems.json";
                        if (!File.Exists(filePath))
                        {
                            errorlog("'" + filePath + "' is not existing");
                        }
                        
                        SystemS element;
                        try
                        {
                            element = JsonConvert.DeserializeObject<SystemS>(File.ReadAllText(filePath));
                        }
                        catch
                        {
                            errorlog("Can't convert Json file");
                            // A failed parse moves on to the next entry, where the other readers
                            // return.
                            continue;
                        }
                   
                        for (int i = 0; i <= element.SystemObjects.Length - 1; i++)
                        {
                            engd.Add(new engdict { fsname = element.SystemObjects[i].Name, engname = element.SystemObjects[i].Engine });

                            FSN.Items.Add(element.SystemObjects[i].Name);
                        }

                        // Selecting the first flowsheet raises FSN_SelectionChanged, which fills
                        // ENGINEN before any other button needs it.
                        FSN.SelectedIndex = 0;
                        File.Delete(filePath);

                    }
                    Console.WriteLine("");
                }
            }
        }
        
        /// <summary>
        /// Copies the selected flowsheet's engine name into ENGINEN. If several entries share the
        /// flowsheet name, the last one wins.
        /// </summary>
        private void FSN_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if(engd.Count == 0)
            {
                errorlog("FlowSheet is not selected");
                return;
            }
            if (FSN.SelectedItem == null)
            {
                return;
            }
            for (int i = 0; i < engd.Count; i++)
            {
                if (engd[i].fsname == FSN.SelectedItem.ToString())
                {
                    ENGINEN.Text = engd[i].engname;
                }           
            }
        }

        /// <summary>
        /// Rebuilds StList with the streams whose slate name equals the selected slate, then
        /// selects all of them.
        /// </summary>
        private void CompSlateList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            StList.Items.Clear();
            if(streamdict.Count == 0)
            {
                errorlog("Component Slate is not selected");
            }
            else if (CompSlateList.SelectedItem != null)
            {
                for (int i = 0; i < streamdict.Count; i++)
                {
                    if (streamdict[i].slatename == CompSlateList.SelectedItem.ToString())
                    {
                        StList.Items.Add(streamdict[i].streamname);
                    }
                }
            }
            
            StList.SelectAll();
        }

        /// <summary>
        /// One grid row: a unit name, one of its parameter names and that parameter's assignment.
        /// </summary>
        public class datas
        {
            public string UnitName { get; set; }
            public string ParamName { get; set; }
            public string Assignment { get; set; }
        }


        /// <summary>
        /// Matches the flowsheet JSON: a version, a name and an objects array.
        /// </summary>
        public class FlowSheetS
        {
            [JsonProperty("version")]
            public string Version { get; set; }

            [JsonProperty("name")]
            public string Name { get; set; }

            [JsonProperty("objects")]
            public FlowSheetObject[] Objects { get; set; }
        }

        /// <summary>
        /// One flowsheet object. Its class is compared with lbtype, and its params are read in
        /// order.
        /// </summary>
        public class FlowSheetObject
        {
            [JsonProperty("name")]
            public string Name { get; set; }

            [JsonProperty("messages")]
            public object[] Messages { get; set; }

            [JsonProperty("class")]
            public string Class { get; set; }

            [JsonProperty("params")]
            public Param[] Params { get; set; }
        }

        /// <summary>
        /// NullValueHandling.Ignore on these properties means a JSON null leaves the property unset
        /// during deserialization.
        /// </summary>
        public class Param
        {
            [JsonProperty("name")]
            public string Name { get; set; }

            [JsonProperty("asgmt", NullValueHandling = NullValueHandling.Ignore)]
            public string Asgmt { get; set; }

            [JsonProperty("UOM", NullValueHandling = NullValueHandling.Ignore)]
            public string Uom { get; set; }

            [JsonProperty("comments", NullValueHandling = NullValueHandling.Ignore)]
            public string Comments { get; set; }

            [JsonProperty("class", NullValueHandling = NullValueHandling.Ignore)]
            public string Class { get; set; }

            [JsonProperty("eqn", NullValueHandling = NullValueHandling.Ignore)]
            public string Eqn { get; set; }
        }

        public class Point
        {
            [JsonProperty("name")]
            public string Name { get; set; }

            [JsonProperty("class")]
            public string Class { get; set; }

            [JsonProperty("value")]
            public string Value { get; set; }

            [JsonProperty("type")]
            public string Type { get; set; }

            [JsonProperty("xyPair")]
            public long XyPair { get; set; }
        }

        /// <summary>
        /// Matches a JSON document with a version and an engines array.
        /// </summary>
        public class EngineS
        {
            [JsonProperty("version")]
            public string Version { get; set; }

            [JsonProperty("engines")]
            public EngineObject[] EngineObjects { get; set; }
        }

        public class EngineObject
        {
            [JsonProperty("name")]
            public string Name { get; set; }

            [JsonProperty("type")]
            public string Type { get; set; }

            [JsonProperty("host")]
            public string Host { get; set; }
        }

        /// <summary>
        /// Matches systems.json, whose systems array gives each flowsheet's name, file and engine.
        /// </summary>
        public class SystemS
        {
            [JsonProperty("version")]
            public string Version { get; set; }

            [JsonProperty("systems")]
            public SystemObject[] SystemObjects { get; set; }
        }

        public class SystemObject
        {
            [JsonProperty("name")]
            public string Name { get; set; }

            [JsonProperty("file")]
            public string File { get; set; }

            [JsonProperty("eng")]
            public string Engine { get; set; }
        }

        /// <summary>
        /// Writes rows of values as comma-separated lines. Quoting applies only to values that hold
        /// a newline, comma or quote.
        /// </summary>
        public class CsvWriter : IDisposable
        {
            private System.IO.StreamWriter stream;
            /// <summary>
            /// Uses Encoding.Default, which on .NET Framework is the system ANSI code page.
            /// </summary>
            public CsvWriter(string path)
            : this(path, System.Text.Encoding.Default)
            {

            }
            public CsvWriter(string path, System.Text.Encoding encoding)
            {
                // FileMode.Create makes a new file or truncates an existing one.
                System.IO.FileStream fileStream = new System.IO.FileStream(path, System.IO.FileMode.Create, System.IO.FileAccess.ReadWrite);
                stream = new System.IO.StreamWriter(fileStream, encoding);
            }

            public System.Text.Encoding Encoding
            {
                get { return this.stream.Encoding; }
            }

            public string NewLine
            {
                get { return this.stream.NewLine; }
                set { this.stream.NewLine = value; }
            }

            public void Close()
            {
                if (this.stream == null)
                    return;
                this.stream.Close();
            }

            /// <summary>
            /// Sets the stream to null after closing it, so later calls to Close or Dispose return
            /// early.
            /// </summary>
            public void Dispose()
            {
                if (this.stream == null)
                    return;

                this.stream.Close();
                this.stream.Dispose();
                this.stream = null;
            }

            public void Flush()
            {
                this.stream.Flush();
            }

            public System.Threading.Tasks.Task FlushAsync()
            {
                return this.stream.FlushAsync();
            }

            public void Write<T>(System.Collections.Generic.List<System.Collections.Generic.List<T>> data)
            {
                foreach (var row in data)
                    this.WriteRow(row);
            }
            public System.Threading.Tasks.Task WriteAsync<T>(System.Collections.Generic.List<System.Collections.Generic.List<T>> data)
            {
                // Runs the synchronous Write on a task from Task.Factory.StartNew, so the caller
                // must wait on the task before disposing the writer.
                return System.Threading.Tasks.Task.Factory.StartNew(() => { this.Write(data); });
            }

            public void WriteRow<T>(System.Collections.Generic.List<T> row)
            {
                System.Text.StringBuilder builder = new System.Text.StringBuilder();
                foreach (T value in row)
                {
                    string svalue = "";
                    try
                    {
                        // A null value is written as an empty field. If ToString throws, the field
                        // becomes "nullval".
                        if (value != null)
                            svalue = value.ToString();
                    }
                    catch
                    {
                         svalue = "nullval";
                     }


                    if (svalue.Contains(this.NewLine) || svalue.Contains(",") || svalue.Contains("\""))
                    {
                        // Embedded quotes are doubled before wrapping, so say "hi" is written as
                        // "say ""hi""".
                        svalue = svalue.Replace("\"", "\"\"");
                        builder.Append("\"");
                        builder.Append(svalue);
                        builder.Append("\"");
                    }
                    else 
                    {
                        builder.Append(svalue);
                    }
                    builder.Append(",");
                }

                // Removes the comma appended after the last value.
                builder.Remove(builder.Length - 1, 1);
                this.stream.WriteLine(builder.ToString());
            }

            public System.Threading.Tasks.Task WriteRowAsync<T>(System.Collections.Generic.List<T> row)
            {
                return System.Threading.Tasks.Task.Factory.StartNew(() => { this.WriteRow(row); });
            }

        }
    }
}
