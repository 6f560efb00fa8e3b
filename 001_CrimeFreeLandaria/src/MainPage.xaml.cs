using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CrimeFreeLandaria
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainPage : ContentPage
    {
        public MainPage()
        {
            InitializeComponent();
        }
    }
}
