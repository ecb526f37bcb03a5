/*
 * Resource dictionary that loads its content from the matching XAML inside this assembly.
 */
using System;
using System.Windows;

namespace Sollavo.Runtime.Printing.UI
{
    public class PrintableResourceDictionary : ResourceDictionary
    {
        public PrintableResourceDictionary()
        {
            InitializeComponent();
        }

        void InitializeComponent()
        {
            Application.LoadComponent(this,
                new Uri("/Sollavo.Runtime.Printing;component/UI/PrintableResourceDictionary.xaml",
                    UriKind.Relative));
        }
    }
}
