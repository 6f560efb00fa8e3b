/*
 * Builds the app's tabbed root page: it copies every ComplaintData row into App.ComplaintData,
 * stores the first Language row's value in App.SelectedLanguage, then sets the header label and
 * adds three tabs, titled in English or Devanagari depending on that value.
 */
using Newtonsoft.Json;
using System.Linq;
using System.Net.NetworkInformation;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using Xamarin.Forms.Xaml;

namespace CrimeFreeLandaria
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TabViewPage : Xamarin.Forms.TabbedPage
    {
        Database_ComplaintData database_ComplaintData;
        private Language_DataBase language_DataBase;
        public TabViewPage()
        {
            // Must run first, because it creates Lbl_Header, which is set below.
            InitializeComponent();
            database_ComplaintData = new Database_ComplaintData();
            App.ComplaintData = database_ComplaintData.GetComplaintData("Select * from ComplaintData").ToList();
            language_DataBase = new Language_DataBase();
            try
            {
                // ElementAt(0) throws when the Language table is empty; the catch then leaves
                // SelectedLanguage null, which selects English.
                App.SelectedLanguage = language_DataBase.GetLanguage("Select * from Language").ToList().ElementAt(0).LanguageSelected;
            }
            catch
            {
                App.SelectedLanguage = null;
            }
            // Any non-empty stored value selects the Devanagari titles.
            if (string.IsNullOrEmpty(App.SelectedLanguage))
            {
                Lbl_Header.Text = "Regional Security Department";
                Children.Add(new MainPage { Title = "Inform" });
                Children.Add(new RatingPage { Title = "Rating" });
                Children.Add(new AboutUsPage { Title = "About Us" });
            }
            else
            {
                Lbl_Header.Text = "क्षेत्रीय सुरक्षा विभाग";
                Children.Add(new MainPage { Title = "सुचना देना" });
                Children.Add(new RatingPage { Title = "रेटिंग" });
                Children.Add(new AboutUsPage { Title = "हमारे बारे" });
            }
        }
    }
}
