/*
 * Shows a weather page for one of a fixed set of cities in a browser control, with three drop-down
 * lists above it for country, city and language. The constructor fills the lists from the indices
 * saved in WizzRSS.settings, and only after that attaches the change handlers. Each handler writes
 * the new index back to the settings and calls ShowPage, which builds the page address from the
 * three current selections. Closing the form stores its position and size in the same settings.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using custcontrols;

namespace WizzRSS
{
    /// <summary>
    /// Weather for a chosen city in a chosen language, shown from the site's weather page. The
    /// choices and the window's place and size are kept in the settings.
    /// </summary>
    public class Weather : System.Windows.Forms.Form
    {
        /// <summary>
        /// Row i of cities holds the cities of countries[i], so the two arrays must keep the same
        /// length and order: country 2 with city 1 gives "Lyon".
        /// </summary>
        private static readonly string[] countries = { "United Kingdom", "United States", "France", "Germany", "Spain" };

        private static readonly string[][] cities =
        {
            new string[] { "London", "Manchester", "Edinburgh" },
            new string[] { "New York", "Chicago", "Los Angeles" },
            new string[] { "Paris", "Lyon", "Marseille" },
            new string[] { "Berlin", "Munich", "Hamburg" },
            new string[] { "Madrid", "Barcelona", "Seville" }
        };

        private static readonly string[] languages = { "English", "French", "German", "Spanish" };
        /// <summary>
        /// Kept parallel to languages by index, so index 1, "French", sends "fr".
        /// </summary>
        private static readonly string[] languageCodes = { "en", "fr", "de", "es" };

        private Panel TopPanel;
        private ComboBox CountryBox;
        private ComboBox CityBox;
        private ComboBox LanguageBox;
        private BrowserControl browser;
        private System.ComponentModel.IContainer components = null;

        public Weather()
        {
            InitializeComponent();

            int country = WizzRSS.settings.country;

            CountryBox.Items.AddRange(countries);
            // The saved indices go straight into SelectedIndex, so a saved value outside its list
            // throws here. cities[country] on the next line needs the same range.
            CountryBox.SelectedIndex = country;
            CityBox.Items.AddRange(cities[country]);
            CityBox.SelectedIndex = WizzRSS.settings.city;
            LanguageBox.Items.AddRange(languages);
            LanguageBox.SelectedIndex = WizzRSS.settings.language;

            // Attached only now, so that filling the lists does not overwrite the saved choices.
            this.CountryBox.SelectedIndexChanged += new EventHandler(this.CountryBox_SelectedIndexChanged);
            this.CityBox.SelectedIndexChanged += new EventHandler(this.CityBox_SelectedIndexChanged);
            this.LanguageBox.SelectedIndexChanged += new EventHandler(this.LanguageBox_SelectedIndexChanged);

            ShowPage();
        }

        private void ShowPage()
        {
            string city = cities[CountryBox.SelectedIndex][CityBox.SelectedIndex];
            string code = languageCodes[LanguageBox.SelectedIndex];
            // The city name is escaped for the query, so "New York" is sent as "New%20York".
            string url = "http://www.newsreader-home.example/weather.php?city=" + Uri.EscapeDataString(city) + "&lang=" + code;

            browser.SetHomeURL(url);
            browser.GotoUrl(new Uri(url));
        }

        private void CountryBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            WizzRSS.settings.country = CountryBox.SelectedIndex;
            // The city goes back to the first entry of the new country's list, which matches the
            // selection made below.
            WizzRSS.settings.city = 0;

            // Refilling the cities must not fire the city handler half way through.
            this.CityBox.SelectedIndexChanged -= new EventHandler(this.CityBox_SelectedIndexChanged);
            CityBox.Items.Clear();
            CityBox.Items.AddRange(cities[CountryBox.SelectedIndex]);
            CityBox.SelectedIndex = 0;
            this.CityBox.SelectedIndexChanged += new EventHandler(this.CityBox_SelectedIndexChanged);

            // Runs once, after the list is refilled and the city handler is attached again, so a
            // country change loads one page.
            ShowPage();
        }

        private void CityBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            WizzRSS.settings.city = CityBox.SelectedIndex;
            ShowPage();
        }

        private void LanguageBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            WizzRSS.settings.language = LanguageBox.SelectedIndex;
            ShowPage();
        }

        private void Weather_FormClosed(object sender, FormClosedEventArgs e)
        {
            WizzRSS.settings.wWindowTop = this.Top;
            WizzRSS.settings.wWindowLeft = this.Left;
            WizzRSS.settings.wWindowWidth = this.Width;
            WizzRSS.settings.wWindowHeight = this.Height;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.TopPanel = new Panel();
            this.CountryBox = new ComboBox();
            this.CityBox = new ComboBox();
            this.LanguageBox = new ComboBox();
            this.browser = new BrowserControl();
            this.TopPanel.SuspendLayout();
            this.SuspendLayout();
            this.CountryBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.CountryBox.Location = new Point(3, 4);
            this.CountryBox.Name = "CountryBox";
            this.CountryBox.Size = new Size(95, 21);
            this.CountryBox.TabIndex = 0;
            this.CityBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.CityBox.Location = new Point(102, 4);
            this.CityBox.Name = "CityBox";
            this.CityBox.Size = new Size(95, 21);
            this.CityBox.TabIndex = 1;
            this.LanguageBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.LanguageBox.Location = new Point(201, 4);
            this.LanguageBox.Name = "LanguageBox";
            this.LanguageBox.Size = new Size(75, 21);
            this.LanguageBox.TabIndex = 2;
            this.TopPanel.Controls.Add(this.CountryBox);
            this.TopPanel.Controls.Add(this.CityBox);
            this.TopPanel.Controls.Add(this.LanguageBox);
            this.TopPanel.Dock = DockStyle.Top;
            this.TopPanel.Name = "TopPanel";
            this.TopPanel.Size = new Size(330, 29);
            this.TopPanel.TabIndex = 0;
            this.browser.Dock = DockStyle.Fill;
            this.browser.Name = "browser";
            this.browser.TabIndex = 1;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(330, 394);
            this.Controls.Add(this.browser);
            this.Controls.Add(this.TopPanel);
            this.Name = "Weather";
            this.StartPosition = FormStartPosition.Manual;
            this.Text = "Weather";
            this.FormClosed += new FormClosedEventHandler(this.Weather_FormClosed);
            this.TopPanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
