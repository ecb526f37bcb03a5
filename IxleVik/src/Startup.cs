/*
 * Console entry that loads all registrations, runs a filtered and an unfiltered search, and steps
 * through the result. When at least one registration exists, it creates a per-user SampleTest
 * product rooted at the program's base folder and writes it.
 */
namespace IxleVik
{
    class Startup
    {
        public static void Main()
        {
            ProductManager oManager = new ProductManager();

            ProductCollection oList = oManager.FindAllAppInstallations("FormulaOne;SomethingElse");

            oList = oManager.FindAllAppInstallations("");
            Product oProd = oList.FirstProduct();

            oProd = oList.NextProduct();
            if (oProd == null)
                oProd = oList.FirstProduct();

            if (oProd == null)
                return;

            oProd = oManager.CreateProduct("SampleTest" , false);
            oProd.SetAttribute("InstallRoot", System.AppDomain.CurrentDomain.BaseDirectory);
            oProd.SetAttribute("ShoeSize", "15");

            // Writes through Product directly, bypassing the manager's duplicate check and list;
            // each run starts with a fresh product, so it allocates the next numbered file.
            oProd.WriteProduct();
        }
    }
}
