namespace GALDELIX
{
    public partial class AppShell : Shell
    {
        public AppShell()
        {
            // Builds the navigation shell declared in the XAML.
            InitializeComponent();
        }
      
    }
}
