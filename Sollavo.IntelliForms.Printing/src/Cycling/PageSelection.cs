/*
 * Turns a page specification string into a page list. Null or "999" sets AllPages and leaves Pages
 * null; any other value is split into comma-separated numbers and "from:to" ranges, which are
 * expanded in order. Setting PagesSpecification recomputes both AllPages and Pages.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Sollavo.IntelliForms.Printing.Cycling
{
    public class PageSelection
    {
        private string _pagesSpecification;

        public bool AllPages { get; set; }

        public IEnumerable<int> Pages { get; private set; }

        public string PagesSpecification
        {
            get => _pagesSpecification;
            set
            {
                _pagesSpecification = value;

                if (_pagesSpecification == null || _pagesSpecification == "999")
                {
                    AllPages = true;
                    Pages = null;
                }
                else
                {
                    AllPages = false;
                    
                    var pages = new List<int>();
                    // Example: "1,3:5,x" gives 1, 3, 4, 5. Tokens that fail to parse are skipped,
                    // and duplicates and order are kept as written.
                    foreach (string page in _pagesSpecification.Split(','))
                    {
                        if (page.Contains(":"))
                        {
                            var contiguous = page.Split(':');
                            int front = 0, back = 0;
                            if (int.TryParse(contiguous[0], out front) && int.TryParse(contiguous[1], out back))
                            {
                                // Both ends are inclusive, so 3:5 adds 5 - 3 + 1 = 3 pages. For a
                                // token with more than one colon, only its first two parts are
                                // read.
                                pages.AddRange(Enumerable.Range(front, back - front + 1));
                            }
                        }
                        else
                        {
                            int pageNumber = 0;
                            if (int.TryParse(page, out pageNumber))
                            {
                                pages.Add(pageNumber);
                            }
                        }
                    }
                    Pages = pages;
                }
            }
        }
    }
}
