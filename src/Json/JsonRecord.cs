/*
 * Decodes one stored record described by a PatRecord layout and turns it into CSV, JSON-report and
 * Excel forms. The layout lists Structures of bit-sized Sections. Set_positions must run first to
 * give each section its bit offset, and Set_Values then decodes the raw bytes into each used
 * section's value. The Check_ methods and Set_Color rewrite those values and flags in place before
 * the get methods read them. Set_Color looks for the text "FAIL", which Check_PassFail replaces
 * with "No", so Set_Color has to run before Check_PassFail. The structure whose validate_on is
 * empty acts as the record header.
 */
using NorneMex.RecordTypes;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace NorneMex.Json
{
    class JsonRecord
    {
        /// <summary>
        /// Uses the current culture's list separator, such as "," or ";", so the CSV layout depends
        /// on the machine's regional settings.
        /// </summary>
        string separator = CultureInfo.CurrentCulture.TextInfo.ListSeparator;

        public JsonRecord(){}

        public PatRecord pat_record { get; set; }

        /// <summary>
        /// Checks that the layout fills the record exactly: with length 4, the section bit lengths
        /// must total 32. A null structure or section list throws here.
        /// </summary>
        public bool Check_Json()
        {
            int trueSumOfBits = 0;
            foreach (Structure s in pat_record.record.structures)
            {
                foreach(Section s1 in s.section)
                {
                    trueSumOfBits += s1.bit_length;
                }
            }
                // record.length is a byte count, hence the factor of 8.
                if(pat_record.record.length*8 == trueSumOfBits)
                {
                    return true;
                }
                else
                {
                return false;
                }


        }

        /// <summary>
        /// Rewrites red_color for the Excel view. In any structure whose test result is "FAIL", it
        /// marks the measurement, cable and result sections.
        /// </summary>
        public void Set_Color()
        {
            foreach (Structure s in pat_record.record.structures)
            {
                foreach(Section s1 in s.section)
                {
                    // Flags are cleared one section at a time as the scan goes. The break below
                    // stops the scan, so later sections that the inner loop does not mark keep
                    // their earlier flag.
                    s1.red_color = false;
                    if(s1.type == FactoryRecordType.DataRecType.TEST_RES && s1.value == "FAIL")
                    {
                        foreach(Section s2 in s.section)
                        {
                            if(s2.type == FactoryRecordType.DataRecType.MEAS_VAL_11
                                || s2.type == FactoryRecordType.DataRecType.MEAS_VAL_13
                                || s2.type == FactoryRecordType.DataRecType.TEST_RES
                                || s2.type == FactoryRecordType.DataRecType.CABLE_VAL)
                            {
                                s2.red_color = true;
                            }
                        }
                        // Only the first failing result in a structure is acted on.
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Blanks results that belong to the other device kind when the header's DUT_TYPE is "USB"
        /// or "Cable". It finds the sections by label in the structure gated on "CABLE Test Valid".
        /// </summary>
        public void Check_USB_Test()
        { 
                // Requires a header structure (empty validate_on) holding a DUT_TYPE section. If
                // either is missing, FirstOrDefault yields null and the chained access throws a
                // NullReferenceException.
                string selectedTestStep = pat_record.record.structures.Where(x => x.validate_on == "").FirstOrDefault().section.Where(x => x.type == FactoryRecordType.DataRecType.DUT_TYPE).FirstOrDefault().value;
                if(selectedTestStep == "USB")
                {
                    Structure structureWithChangeFields = pat_record.record.structures.Where(x => x.validate_on == "CABLE Test Valid").FirstOrDefault();

                    // Each lookup yields null when the structure or label is missing, and the
                    // checks below skip null results.
                    var USBValid = structureWithChangeFields == null ? null : structureWithChangeFields.section.Where(x => x.label == "USB Test Valid").FirstOrDefault();
                    var USBTestResult = structureWithChangeFields == null ? null : structureWithChangeFields.section.Where(x => x.label == "USB Test result").FirstOrDefault();
                    var CABLEValid = structureWithChangeFields == null ? null : structureWithChangeFields.section.Where(x => x.label == "CABLE Test Valid").FirstOrDefault();
                    var CABLETestResult = structureWithChangeFields == null ? null : structureWithChangeFields.section.Where(x => x.label == "CABLE Test result").FirstOrDefault();
                    var CABLEValue = structureWithChangeFields == null ? null : structureWithChangeFields.section.Where(x => x.label == "CABLE Value").FirstOrDefault();

                    // When both tests are flagged valid on a USB device, the cable result and
                    // value are cleared so only the USB outcome remains.
                    if (USBValid?.value == "True" && CABLEValid?.value == "True")
                    {
                        if (CABLETestResult != null)
                            CABLETestResult.value = "";
                        if (CABLEValue != null)
                            CABLEValue.value = "";

                    }
                }
                else if(selectedTestStep == "Cable")
                {
                    // For a Cable device, only the USB test result is cleared.
                    Structure structureWithChangeFields = pat_record.record.structures.Where(x => x.validate_on == "CABLE Test Valid").FirstOrDefault();

                    var USBTestResult = structureWithChangeFields == null ? null : structureWithChangeFields.section.Where(x => x.label == "USB Test result").FirstOrDefault();
                    if (USBTestResult != null)
                    {
                        USBTestResult.value = "";
                    }

                }


        }

        /// <summary>
        /// Non-empty TEST_RES values become "Yes" for "PASS" and "No" for anything else. Empty
        /// results stay empty, which getJsonMeasurement relies on to skip steps.
        /// </summary>
        public void Check_PassFail()
        {
            
            foreach (Structure s in pat_record.record.structures)
            {
                foreach (Section s1 in s.section)
                {
                    if (s1.type == FactoryRecordType.DataRecType.TEST_RES && s1.value != "")
                    {
                        if(s1.value == "PASS")
                        {
                            s1.value = "Yes";
                        }
                        else
                        {
                            s1.value = "No";
                        }
                        continue;
                    }
                }
            }
        }

        /// <summary>
        /// For each gated structure, finds the VALID section whose label equals validate_on. When
        /// that section reads "False", every other section of the structure is blanked, so an empty
        /// test result makes getJsonMeasurement drop the step.
        /// </summary>
        public void Check_ValidateOn()
        {
            
            foreach (Structure s in pat_record.record.structures)
            {
                if(s.validate_on != "")
                {
                    foreach (Section s1 in s.section)
                    {
                        if(s1.label == s.validate_on && s1.type == FactoryRecordType.DataRecType.VALID)
                        {
                            if(s1.value == "False")
                            {
                                foreach (Section s2 in s.section)
                                {
                                    // VALID sections keep their value, so the flag itself still
                                    // appears in the CSV and Excel output.
                                    if (s2.type != FactoryRecordType.DataRecType.VALID)
                                        s2.value = "";
                                }
                            }

                        }
                    }
                }
            }
            
        }

        /// <summary>
        /// Offsets run on across structure boundaries. Sections of 16, 8 and 1 bits get positions
        /// 0, 16 and 24, and the next section starts at 25.
        /// </summary>
        public bool Set_positions()
        {
            int row_position = 0;
            try
            {
                foreach (Structure s in pat_record.record.structures)
                {
                    foreach (Section s1 in s.section)
                    {
                        s1.position_in_structure = row_position;
                        row_position += s1.bit_length;
                    }
                }
                return true;
            }
            catch
            {
                // A null structure or section list ends up here, and positions assigned before the
                // failure are kept.
                return false;
            }
        }

        public void Set_Values(byte[] rawBytes)
        {

            // BitArray numbers bits from the least significant bit of byte 0, so position 9 is bit
            // 1 of byte 1.
            BitArray record_bits = new BitArray(rawBytes);

            foreach (Structure s in pat_record.record.structures)
            {
                foreach (Section s1 in s.section)
                {
                    // Unused sections are skipped and keep whatever value they already had.
                    if (s1.used == true)
                    {
                        s1.value = FactoryRecordType.Interpret(s1.type, record_bits, s1.position_in_structure, s1.min, s1.max, s1.bit_length);
                    }
                }
            }
        }

        /// <summary>
        /// Emits one value per csv_order label, each followed by the separator, so the line ends
        /// with a trailing separator. A label found in no section adds nothing, which shifts later
        /// columns left.
        /// </summary>
        public string getCsvString()
        {
            string csv_string = "";
            bool break_double = false;

            foreach (CsvOrder co in pat_record.csv_order)
            {
                foreach (Structure s in pat_record.record.structures)
                {
                    foreach (Section s1 in s.section)
                    {
                        // Labels are matched exactly, and the first match across all structures
                        // wins.
                        if(co.label == s1.label)
                        {
                            csv_string += s1.value + separator;
                            break_double = true;
                            break;
                        }
                    }
                    // break_double carries the inner break out of the structure loop and is reset
                    // for the next label.
                    if (break_double)
                    {
                        break_double = false;
                        break;
                    }
                        
                }
               
            }
            return csv_string;
        }

        /// <summary>
        /// Builds one Measurement by walking json_order. HEADER fills the record-level fields from
        /// the header structure, and other labels become TestSteps from the structure they name.
        /// Each label uses at most one structure.
        /// </summary>
        public Measurement getJsonMeasurement()
        {
            Measurement measure = new Measurement();
            bool break_double = false;


            //(for each json_order - take first element in first structure etc.)
            foreach (JsonOrder jo in pat_record.json_order) //it1
            {

                foreach (Structure s in pat_record.record.structures)
                {
                    string valid = s.validate_on;

                    if (s.validate_on == "" && jo.label == "HEADER") //HEADER is special name, cant be used in record STRUCTURES.
                    {
                        break_double = true;
                        foreach (Section s1 in s.section)
                        {
                            switch (s1.type)
                            {
                                case FactoryRecordType.DataRecType.REC_NUM:
                                    measure.record_num = s1.value;
                                    break;
                                case FactoryRecordType.DataRecType.DUT_TYPE:
                                    measure.device_class = s1.value;
                                    break;
                                case FactoryRecordType.DataRecType.TEST_RES:
                                    // If Check_PassFail has run, this header value is already
                                    // "Yes" or "No".
                                    measure.overall_result = s1.value;
                                    break;
                                case FactoryRecordType.DataRecType.DATE:
                                    measure.date = s1.value;
                                    break;
                                default:
                                    break;
                            }

                        }
                        break;
                    }

                    //else, write diferent stuff
                    else if (valid.Replace(" Test Valid", "") == jo.label) //wierd because of structures, but should work.. meas_val10 has valid == true
                    {
                        // A structure gated on "USB Test Valid" matches the label "USB"; the label
                        // must equal the gate label minus " Test Valid" exactly.
                        break_double = true;
                        TestStep test_step = new TestStep();

                        // For example, the label "RISO[1]" yields the step name "RISO".
                        test_step.name = jo.label.Replace("[1]", "").Replace("[2]", ""); //remove [1] and [2] from name

                        //find value_meas from selected name etc.
                        foreach (Section s1 in s.section)
                        {
                            switch (s1.type)
                            {
                                case FactoryRecordType.DataRecType.GUI:
                                    test_step.unit = s1.value;
                                    break;
                                case FactoryRecordType.DataRecType.MEAS_VAL_11:
                                case FactoryRecordType.DataRecType.MEAS_VAL_13:
                                case FactoryRecordType.DataRecType.MEAS_VAL:
                                case FactoryRecordType.DataRecType.CABLE_VAL:
                                    test_step.value = s1.value;
                                    break;
                                case FactoryRecordType.DataRecType.RCD_TEST: //parameter
                                case FactoryRecordType.DataRecType.RISO_VOL: //parameter
                                    test_step.param = s1.value;
                                    break;
                                case FactoryRecordType.DataRecType.TEST_RES:
                                    test_step.result = s1.value;
                                    break;
                                default:
                                    break; //default = nothing
                            }

                        }
                        // A step is dropped only when its TEST_RES section exists and is empty.
                        // Without such a section, result stays "NOT_USED" and the step is kept.
                        if (test_step.result != "")
                        {
                            measure.test_steps.Add(test_step);
                        }

                    }
                    else if (jo.label == "VISUAL" || jo.label == "FUNCTIONAL")
                    {
                        // This branch fires on the first structure that passes neither test above.
                        // VISUAL and FUNCTIONAL therefore add a step holding only its name, with
                        // every other field left at "NOT_USED".
                        break_double = true;
                        TestStep test_step = new TestStep();
                        test_step.name = jo.label;
                        measure.test_steps.Add(test_step);
                    }


                    //break at the end of structures:
                    if (break_double)
                    {
                        break_double = false;
                        break;
                    }
                }

            }
            return measure; 

        }

        /// <summary>
        /// Fills one ExcelSection per excel_order entry, in the same order, from the first section
        /// whose label matches.
        /// </summary>
        public RecordForExcel getExcelString()
        {
            RecordForExcel recordForExcel = new RecordForExcel();
            // The array is sized to excel_order and position advances for every entry. An
            // unmatched label leaves its slot at the default: null label and value, and red_color
            // false.
            recordForExcel.section = new ExcelSection[pat_record.excel_order.Count];

           
            bool break_double = false;
            int position = 0;
            //(for each excel_order - take first element in first structure etc.)
            foreach (ExcelOrder eo in pat_record.excel_order)
            {
                foreach (Structure s in pat_record.record.structures)
                {
                    foreach (Section s1 in s.section)
                    {
                        if (eo.label == s1.label)
                        {
                            // ExcelSection is a struct, so these writes reach the array only
                            // because the element is indexed directly; copying it to a local first
                            // would lose them.
                            recordForExcel.section[position].label = s1.label;
                            recordForExcel.section[position].value = s1.value;
                            recordForExcel.section[position].red_color = s1.red_color;
                            break_double = true;
                            break;
                        }
                    }
                    if (break_double)
                    {
                        break_double = false;
                        break;
                    }

                }
                position += 1;

            }
            return recordForExcel;


        }
    



    }

    

    
    /// <summary>
    /// One bit field of the record. Its size, decode type and limits come from the layout,
    /// position_in_structure from Set_positions, value from Set_Values and the Check_ methods, and
    /// red_color from Set_Color.
    /// </summary>
    public class Section
    {
        public string label { get; set; }

        public int bit_length { get; set; }
        public NorneMex.RecordTypes.FactoryRecordType.DataRecType type { get; set; }
        public string min { get; set; }
        public string max { get; set; }
        public bool used { get; set; }
        public int position_in_structure { get; set; }
        public string value { get; set; }
        public bool red_color { get; set; }
    }

    public class Record
    {
        /// <summary>
        /// Record length in bytes; Check_Json compares it with the total section bits.
        /// </summary>
        public int length { get; set; }
        public string first_address { get; set; }
        public string total_rec_num_address { get; set; }
        public List<Structure> structures { get; set; }
    }

    public class Structure
    {
        public List<Section> section { get; set; }
        /// <summary>
        /// Label of the VALID section that gates this structure; an empty value marks the header
        /// structure.
        /// </summary>
        public string validate_on { get; set; }
    }


    public class PatRecord
    {
        public string file_name { get; set; }
        public string file_version { get; set; }
        public Record record { get; set; }
        /// <summary>
        /// The three order lists choose which section labels appear, and in what order, in the CSV
        /// line, the Excel row and the JSON measurement.
        /// </summary>
        public List<CsvOrder> csv_order { get; set; }
        public List<ExcelOrder> excel_order { get; set; }
        public List<JsonOrder> json_order { get; set; }
    }

    public class CsvOrder
    {
        public string label { get; set; }
    }

    public class ExcelOrder
    {
        public string label { get; set; }
    }

    public class JsonOrder
    {
        public string label { get; set; }
    }

    public struct RecordForExcel
    {
        public ExcelSection[] section { get; set; }
    }

    public struct ExcelSection
    {
        public string label { get; set; }
        public string value { get; set; }
        public bool red_color { get; set; }
    }
}
