/*
 * COM-visible contract for the registry of Product records: create, find by name and install root,
 * list, pick menu entries, write and remove registrations.
 */
using System;
using System.Runtime.InteropServices;

namespace IxleVik
{
	[Guid("A8DDD7E0-3F23-4c45-8E61-027EA897A69E")]
	[ComVisible(true)]
	public interface IProductManager
	{
        Product CreateProduct(string sAppName, bool bAllUsers);
        ProductCollection FindAllAppInstallations(string sAppNameFilter);
        ProductCollection GetMenuList();
        Product FindInstallation(string sAppName, string sRootPath);
        int Remove(Product prod);
        int RegistrationCount();
        int WriteProduct(Product oProduct);
	}
}
