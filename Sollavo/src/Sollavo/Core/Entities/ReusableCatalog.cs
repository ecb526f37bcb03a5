/*
 * Finds or creates a detail row of a reusable catalog through the Integration app calls. It first
 * queries the detail entity by master NameKey and value. Only when nothing is found does it look
 * up the master by NameKey, creating it if missing, and then create and link a new detail. Fields
 * on the untyped instances are written by property name through FastMember TypeAccessor.
 */
using FastMember;
using SOLLAVO.Core.Apps;
using SOLLAVO.Core.My;
using System.Linq;

namespace SOLLAVO.Core.Entities
{
    public class ReusableCatalog
    {
        public static object GetReusableCatalogValue(string appNameSpace,
                                                     string masterEntityName,
                                                     string masterEntitySetName,
                                                     string masterNameKey,
                                                     string masterTitle, 
                                                     string detailEntityName,
                                                     string detailEntitySetName, 
                                                     string propertyValue, 
                                                     object detailValue,
                                                     ContextRequest contextRequest)
        {
            // Non-int values are quoted and escaped for the query; ints are inserted bare, e.g.
            // int 42 gives 42 while the string 42 gives "42" in quotes.
            string detailValueQuery = "\"" + EscapeQueryText(detailValue.ToString()) + "\"";

            if (detailValue is int)
            {
                detailValueQuery = detailValue.ToString() ?? "";
            }

            //Get detail FK value
            object detailEntity = Integration.GetItemsFromApp(detailEntityName, detailEntitySetName,
                                  appNameSpace, "it." + masterEntityName + ".NameKey = \"" + EscapeQueryText(masterNameKey) + "\" AND "
                                  + propertyValue + " = " + detailValueQuery, contextRequest).FirstOrDefault();

            // With masterEntityName Catalog, masterNameKey Colors, propertyValue Name and
            // detailValue Red, the query above is it.Catalog.NameKey = "Colors" AND Name = "Red";
            // a match is returned without any writes.
            if (detailEntity == null)//3) Insert new cat detail value
            {
                //Get Master FK value
                object masterEntity = Integration.GetItemsFromApp(masterEntityName, masterEntitySetName,
                                            appNameSpace, "NameKey = \"" + EscapeQueryText(masterNameKey) + "\"",
                                            contextRequest).FirstOrDefault();

                if (masterEntity == null)//2) Insert new cat master value
                {
                    masterEntity = Integration.GetNewInstanceItemFromApp(masterEntityName, masterEntitySetName, appNameSpace, contextRequest);
                    TypeAccessor detailAccessor = TypeAccessor.Create(masterEntity.GetType());
                    // The new master gets only its NameKey before creation. The instance returned
                    // by CreateItemFromApp replaces the local one, so the detail links to the
                    // created item.
                    detailAccessor[masterEntity, "NameKey"] = masterNameKey;
                    masterEntity = Integration.CreateItemFromApp(masterEntityName, masterEntitySetName, appNameSpace, masterEntity, contextRequest);
                }

                detailEntity = Integration.GetNewInstanceItemFromApp(detailEntityName, detailEntitySetName, appNameSpace, contextRequest);
                TypeAccessor accessor = TypeAccessor.Create(detailEntity.GetType());
                accessor[detailEntity, propertyValue] = detailValue;
                accessor[detailEntity, masterEntityName] = masterEntity;

                detailEntity = Integration.CreateItemFromApp(detailEntityName, detailEntitySetName, appNameSpace, detailEntity, contextRequest);
            }

            return detailEntity;
        }

        private static string EscapeQueryText(string text)
        {
            // Backslashes are doubled before quotes are escaped, so the backslash added for a
            // quote is not doubled again: a"b becomes a\"b, and null becomes an empty string.
            return (text ?? "").Replace("\\", "\\\\").Replace("\"", "\\\"");
        }
    }
}
