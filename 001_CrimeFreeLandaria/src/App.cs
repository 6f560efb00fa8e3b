using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using Xamarin.Forms;

namespace CrimeFreeLandaria
{
    public class App : Application
    {
        // Null or empty means English; any other value selects the Hindi texts.
        public static string SelectedLanguage;
        // Every stored row of ComplaintData, loaded by TabViewPage before the tabs are built.
        public static List<ComplaintData> ComplaintData;
        // The web service's base address; each call appends its method name.
        public static string ServiceUrl = Environment.GetEnvironmentVariable("CFL_SERVICE_URL") ?? "https://services.example/nesd/ndps.asmx/";

        // The web service decrypts each field with the same key and IV.
        static readonly byte[] Key = Encoding.UTF8.GetBytes("CFL@Landaria#Key");
        static readonly byte[] IV = Encoding.UTF8.GetBytes("CFL@Landaria#IV0");

        public App()
        {
            MainPage = new NavigationPage(new TabViewPage());
        }

        /// <summary>
        /// AES (CBC, PKCS7) of the UTF-8 text, as Base64; null is taken as empty, since an Editor
        /// never typed in has Text null.
        /// </summary>
        public static string EncryptText(string text)
        {
            byte[] plain = Encoding.UTF8.GetBytes(text ?? "");
            using (Aes aes = Aes.Create())
            using (ICryptoTransform encryptor = aes.CreateEncryptor(Key, IV))
            {
                return Convert.ToBase64String(encryptor.TransformFinalBlock(plain, 0, plain.Length));
            }
        }
    }
}
