/*
 * Complaint form whose texts and alerts are in English when App.SelectedLanguage is null or empty,
 * and in Hindi otherwise. A tap on Send checks the district and the complaint, then posts both to
 * the web service's CFH_InsertComplaint method, each encrypted with App.EncryptText and
 * URL-encoded. The reply is judged by its text alone.
 */
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using System.Web;
using Newtonsoft.Json;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CrimeFreeLandaria
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainPage : ContentPage
    {
        Database_ComplaintData database_ComplaintData;
        public MainPage()
        {
            InitializeComponent();
            database_ComplaintData = new Database_ComplaintData();

            if (string.IsNullOrEmpty(App.SelectedLanguage))
            {
                TopLabel.Text = "Crime Free Landaria";
                Picker_District.Title = "Select District";
                Editor_Complaint.Placeholder = "Type Your Complaint";
                Btn_Send.Text = "Send";
            }
            else
            {
                TopLabel.Text = "अपराध मुक्त हिमाचल";
                Picker_District.Title = "ज़िला चुनें";
                Editor_Complaint.Placeholder = "अपनी शिकायत टाइप करें";
                Btn_Send.Text = "भेजें";
            }
        }

        private async void Sent_Btn(object sender, EventArgs e)
        {
            // Off for the whole send so a second tap cannot post the same complaint twice.
            Btn_Send.IsEnabled = false;
            // SelectedIndex is -1 while nothing is picked; picking the third district gives index
            // 2 and sends the code "3".
            if (Picker_District.SelectedIndex < 0)
            {
                await Alert("Please Select District", "कृपया ज़िला चुनें");
            }
            else if (string.IsNullOrEmpty(Editor_Complaint.Text))
            {
                await Alert("Please Type Your Complaint", "कृपया अपनी शिकायत लिखें");
            }
            else
            {
                // A district's code is its position in the list, from 1.
                await SubmitComplaint((Picker_District.SelectedIndex + 1).ToString(), Editor_Complaint.Text);
            }
            // This is reached after a failed send as well, since SubmitComplaint catches the
            // exceptions of its request.
            Btn_Send.IsEnabled = true;
        }

        /// <summary>
        /// Posts the encrypted complaint and stores it locally only after the service answers with
        /// its reference number; then the tabs are rebuilt so that the Rating tab lists it.
        /// </summary>
        private async Task SubmitComplaint(string _Dis_Code, string _Complaint_Description)
        {
            // Each branch hides the indicator again before its alert, so it is not left spinning
            // under the dialog.
            activity1.IsVisible = true;
            // Only full Internet access counts; Local or ConstrainedInternet access takes the
            // offline branch.
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                try
                {
                    using HttpClient client = new HttpClient();
                    client.BaseAddress = new Uri(App.ServiceUrl + "CFH_InsertComplaint");
                    // Each value is encrypted first and then URL-encoded, as the rating pages do.
                    StringContent content = new StringContent("Dis_Code=" + HttpUtility.UrlEncode(App.EncryptText(_Dis_Code)) + "&Complaint_Description=" + HttpUtility.UrlEncode(App.EncryptText(_Complaint_Description)), Encoding.UTF8, "application/x-www-form-urlencoded");
                    using HttpResponseMessage response = await client.PostAsync(client.BaseAddress, content);
                    // The HTTP status is not checked; only whether the body contains the success
                    // text decides the outcome.
                    string jsonString = await response.Content.ReadAsStringAsync();
                    if (jsonString.Contains("Complaint Saved Successfully"))
                    {
                        // Only RefrenceNo is taken from the reply, with Json.NET matching names
                        // case-insensitively. A body that holds the success text but is not JSON
                        // throws here and ends in the catch's alert.
                        ComplaintData answer = JsonConvert.DeserializeObject<ComplaintData>(jsonString);
                        // A fresh row is built so that the stored district and description are the
                        // plain texts, not the encrypted ones that were posted.
                        var val = new ComplaintData();
                        val.RefrenceNo = answer.RefrenceNo;
                        val.ComplaintDate = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                        val.Complaint_Desc = _Complaint_Description;
                        val.District_Code = _Dis_Code;
                        database_ComplaintData.AddComplaintData(val);
                        activity1.IsVisible = false;
                        await Alert("Complaint Saved Successfully. Reference No : " + answer.RefrenceNo, "शिकायत सफलतापूर्वक सेव हो गई। संदर्भ संख्या : " + answer.RefrenceNo);
                        // Replacing MainPage drops this page and its navigation stack. The new
                        // TabViewPage builds its tabs from the stored rows, which now include this
                        // one.
                        Application.Current.MainPage = new NavigationPage(new TabViewPage());
                    }
                    else
                    {
                        activity1.IsVisible = false;
                        await Alert("Failed To Save Complaint. Please Try Again", "शिकायत सेव करने में विफल। कृपया पुन: प्रयास करें");
                    }
                }
                catch (Exception ex)
                {
                    activity1.IsVisible = false;
                    // The exception's own message is shown in English, whichever language is
                    // selected.
                    await DisplayAlert("Crime Free Landaria", ex.Message, "OK");
                }
            }
            else
            {
                activity1.IsVisible = false;
                await Alert("It seems that you are offline. Please check your internet connection", "ऐसा लगता है कि आप ऑफ़लाइन हैं। कृपया अपना इंटरनेट कनेक्शन जांचें");
            }
            activity1.IsVisible = false;
        }

        /// <summary>
        /// The title and button come in the same language as the message, chosen by the same
        /// null-or-empty rule as the constructor.
        /// </summary>
        private Task Alert(string english, string hindi)
        {
            if (string.IsNullOrEmpty(App.SelectedLanguage))
            {
                return DisplayAlert("Crime Free Landaria", english, "Okay");
            }
            return DisplayAlert("अपराध मुक्त हिमाचल", hindi, "ठीक है");
        }
    }
}
