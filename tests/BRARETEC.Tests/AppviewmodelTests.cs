/*
 * Checks the XML round trip of the view model's device parameters and how measurement steps are
 * folded. exportdeviceparameters sets six device values and writes them to a file.
 * importchangedfile edits that file through an XmlDocument before importing it. This lets each
 * test show how a damaged or incomplete file lands in _XMLParameter and _Parametermatch.
 */
using System;
using System.IO;
using System.Xml;
using BRARETEC;
using Xunit;

namespace BRARETEC.Tests
{
    public class AppviewmodelTests
    {
        static Appviewmodel exportdeviceparameters(string file)
        {
            Appviewmodel view = new Appviewmodel();
            view._Deviceparameter.PARAM_UV_preheating = 30;
            view._Deviceparameter.PARAM_CSB_GAIN = 1.234f;
            view._Deviceparameter.PARAM_SERVICE_WARNING_DAYS_LIMIT = 14;
            view._Deviceparameter.PARAM_SERVICE_WARNINGLIMIT = 500;
            view._Deviceparameter.LCD_Text_0_1 = "Klaerwerk Nord";
            view._Deviceparameter.PARAM_WVNumberactive = true;
            view.exportparamstoXML(file);
            return view;
        }

        /// <summary>
        /// Exports, lets the caller edit the loaded XML, saves it over the same temp file and
        /// imports it into the same view, whose device values stay as exported. The file is deleted
        /// afterwards.
        /// </summary>
        static Appviewmodel importchangedfile(Action<XmlDocument> change)
        {
            string file = Path.GetTempFileName();
            Appviewmodel view = exportdeviceparameters(file);
            XmlDocument doc = new XmlDocument();
            doc.Load(file);
            change(doc);
            doc.Save(file);

            view.importparamsfromXML(file);
            File.Delete(file);
            return view;
        }

        [Fact]
        public void Exported_parameters_read_back_match_the_device_until_it_changes()
        {
            string file = Path.GetTempFileName();
            Appviewmodel view = exportdeviceparameters(file);

            view.importparamsfromXML(file);
            File.Delete(file);

            // Import compares each value it reads with the device value, so every value written
            // and read back unchanged matches.
            Assert.True(view._Parametermatch.MATCH_UV_preheating);
            Assert.True(view._Parametermatch.MATCH_CSB_GAIN);
            Assert.True(view._Parametermatch.MATCH_SERVICE_WARNING_DAYS_LIMIT);
            Assert.True(view._Parametermatch.MATCH_SERVICE_WARNINGLIMIT);
            Assert.True(view._Parametermatch.MATCH_LCD_Text_0_1);
            Assert.True(view._Parametermatch.MATCH_WVNumberactive);

            // The match follows a later device change without a new import: the 1.234 read from
            // the file now differs from 1.5.
            view._Deviceparameter.PARAM_CSB_GAIN = 1.5f;
            Assert.False(view._Parametermatch.MATCH_CSB_GAIN);
        }

        [Fact]
        public void A_missing_element_or_a_value_that_does_not_convert_leaves_the_setting_unset()
        {
            Appviewmodel view = importchangedfile(doc =>
            {
                XmlNode measurement = doc.SelectSingleNode("BRARETEC/Parameter/Measurement");
                measurement.RemoveChild(measurement.SelectSingleNode("UVPreheating"));
                // "viel" cannot convert to a number, so here it stands for any unreadable value.
                doc.SelectSingleNode("BRARETEC/Parameter/ResultCalculation/CSBGain").Attributes["Value"].InnerText = "viel";
                doc.SelectSingleNode("BRARETEC/Service/Serviceparameter/Servicewarnings").Attributes["Days"].InnerText = "viel";
                XmlNode resultdisplay = doc.SelectSingleNode("BRARETEC/Settings/Individualization/Resultdisplay");
                resultdisplay.Attributes["Line1"].InnerText = "viel";
                resultdisplay.Attributes["Line2"].InnerText = "2";
                doc.SelectSingleNode("BRARETEC/Settings/Individualization/Splashscreentext").Attributes.RemoveNamedItem("Line1");
            });

            // A missing or unconvertible value leaves the XML setting null, and its match is null
            // as well rather than false.
            Assert.Null(view._XMLParameter.PARAM_UV_preheating);
            Assert.Null(view._Parametermatch.MATCH_UV_preheating);
            Assert.Null(view._XMLParameter.PARAM_CSB_GAIN);
            Assert.Null(view._Parametermatch.MATCH_CSB_GAIN);
            // one bad or missing attribute leaves its neighbours read
            Assert.Null(view._XMLParameter.PARAM_SERVICE_WARNING_DAYS_LIMIT);
            Assert.Equal((ushort?)500, view._XMLParameter.PARAM_SERVICE_WARNINGLIMIT);
            Assert.Null(view._XMLParameter.PARAM_RESULT_LINE1);
            Assert.Equal((ushort?)2, view._XMLParameter.PARAM_RESULT_LINE2);
            Assert.Null(view._XMLParameter.LCD_Text_0_0);
            Assert.Equal("Klaerwerk Nord", view._XMLParameter.LCD_Text_0_1);
        }

        [Fact]
        public void A_file_without_a_section_leaves_only_that_sections_settings_unset()
        {
            Appviewmodel view = importchangedfile(doc => doc.DocumentElement.RemoveChild(doc.DocumentElement.SelectSingleNode("Settings")));

            // Only the Settings section is gone. The splash text under it comes back null, while
            // UV preheating from the Parameter section is still read as 30.
            Assert.Null(view._XMLParameter.LCD_Text_0_1);
            Assert.Equal((uint?)30, view._XMLParameter.PARAM_UV_preheating);
        }

        [Fact]
        public void Pumped_sequence_steps_fold_to_their_number_and_keep_their_text()
        {
            Appviewmodel view = new Appviewmodel();

            // 105 folds to step 5 and gets the text of step 5, while 100 is kept as it is.
            view.measurementstep = 105;
            Assert.Equal(5u, view.measurementstep);
            Assert.Equal("Step 5: Ondelay LED", view.str_measurementstep);

            view.measurementstep = 100;
            Assert.Equal(100u, view.measurementstep);
        }
    }
}
