/*
 * Shows an about page whose labels are filled in English or Hindi according to the shared
 * App.SelectedLanguage, with handlers that open a website, open the phone dialer and switch
 * language. Switching updates the saved language record and App.SelectedLanguage, then replaces
 * the app's main page with a new TabViewPage. The text is chosen only in the constructor, so that
 * rebuild is what makes the new language appear.
 */
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CrimeFreeLandaria
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AboutUsPage : ContentPage
    {
        Language_DataBase language_DataBase;
        public AboutUsPage()
        {
            InitializeComponent();
            // Null or empty means English; any other value selects the Hindi text, not only
            // "Hindi".
            if (string.IsNullOrEmpty(App.SelectedLanguage))
            {
                TopLabel.Text = "Crime Free Landaria";
                One.Text = "Northvale State Police Headquarters";
                Three.Text = "Contact : Northvale State Police";
                emailpolice.Text = "or Email Us : helpdesk(at)police(dot)example";
                Five.Text = "Call Us";
                Seven.Text = "OurWebsite";
                Switchlabel.Text = "Change language";


            }
            else
            {
                TopLabel.Text = "अपराध मुक्त नॉर्थवेल";
                One.Text = "नॉर्थवेल राज्य पुलिस मुख्यालय ";
                Three.Text = "संपर्क करें: नॉर्थवेल राज्य पुलिस";
                emailpolice.Text = "या हमें ईमेल करें : helpdesk(at)police(dot)example";
                Five.Text = "हमें कॉल करें";
                Seven.Text = "हमारी वेबसाइट";
                Switchlabel.Text = "भाषा बदलें";
            }

        }
        private void OurWebSiteAsync(object sender, EventArgs e)
        {
            Launcher.OpenAsync("http://citizenportal.example:8080/citizen/allCpoLink.htm");
        }

        private void OneCallUs(object sender, EventArgs e)
        {
            // Opens the platform dialer with the number filled in; the user still has to place the
            // call.
            PhoneDialer.Open("112");
        }

        private void CallUs(object sender, EventArgs e)
        {
        }
        private void OurWebSiteN(object sender, EventArgs e)
        {

        }

        private async void LanguageBtn(object sender, EventArgs e)
        {
            language_DataBase = new Language_DataBase();
            // DisplayAlert returns true for the accept button ("English") and false for the cancel
            // button (Hindi).
            bool Result = await DisplayAlert("Crime Free Landaria", "Change Laguage / भाषा बदलें", "English", "हिंदी");
            if (Result == true)
            {
                // English is kept as no saved record and a null setting, so only the delete is
                // needed.
                language_DataBase.DeleteLanguage();
                App.SelectedLanguage = null;


                Application.Current.MainPage = new NavigationPage(new TabViewPage());
            }
            else
            {
                language_DataBase.DeleteLanguage();
                App.SelectedLanguage = "Hindi";
                Language ObjLanguage = new Language();
                ObjLanguage.LanguageSelected = App.SelectedLanguage;
                language_DataBase.AddLanguage(ObjLanguage);


                // A new root page discards the current navigation stack and rebuilds the pages, so
                // their constructors read the new setting.
                Application.Current.MainPage = new NavigationPage(new TabViewPage());
            }
        }
    }
}
