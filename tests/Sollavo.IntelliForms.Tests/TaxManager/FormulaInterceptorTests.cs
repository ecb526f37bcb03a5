using System;
using System.ComponentModel.Composition.Hosting;
using System.Reactive.Subjects;
using System.Threading.Tasks;
using Sollavo.IntelliForms.Infrastructure;
using Sollavo.IntelliForms.TaxManager;
using Sollavo.IntelliForms.TaxManager.InterceptorExtensions;
using Sollavo.Runtime.Structure.Forms.Client;
using Unity;
using Xunit;

namespace Sollavo.IntelliForms.Tests.TaxManager
{
    /// <summary>
    /// The formula interceptors, as far as they run without WPF. The interceptors act on the formset that
    /// the pre-calculate event carries, and no IFormset can be had here: its MessageBoxRequest
    /// property is an IObservable&lt;MessageBoxRequest&gt;, whose fields are PresentationFramework's
    /// MessageBox enums, so neither a Formset (its CalculationContext holds that subject) nor a
    /// DispatchProxy of IFormset loads. What is tested: the start adds the four extensions and
    /// they hook the formset factory's pre-calculate event; and which URLs URLEX starts.
    /// </summary>
    public class FormulaInterceptorTests
    {
        [Fact]
        public void TheStartAddsTheFourInterceptorsWhichHookEachNewFormset()
        {
            using var composition = new IntelliFormsComposition(new TypeCatalog(typeof(EnvVarInterceptorExtension),
                typeof(FormNoLinkInterceptorExtension), typeof(UrlExInterceptorExtension), typeof(LoadWbInterceptorExtension),
                typeof(SelectFirstFormProcessorContext), typeof(MessagePresenter)));

            Assert.NotNull(composition.Unity.Configure<EnvVarInterceptorExtension>());
            Assert.NotNull(composition.Unity.Configure<FormNoLinkInterceptorExtension>());
            Assert.NotNull(composition.Unity.Configure<UrlExInterceptorExtension>());
            Assert.NotNull(composition.Unity.Configure<LoadWbInterceptorExtension>());
            var preCalculate = composition.Unity.Resolve<IFormsetPreCalculateInterceptor>().PreCalculate;
            Assert.True(((Subject<FormsetPreCalculateArgs>)preCalculate).HasObservers);
        }

        /// <summary>
        /// GENEVENT("URLEX",1,TRUE,url) hands the url to OpenUrlHelper, which starts only http(s)
        /// URLs, through ProcessHelper. ProcessHelper shows its failure dialogs with WPF and so
        /// cannot run here: reaching it would throw for PresentationFramework.
        /// </summary>
        [Fact]
        public async Task UrlExStartsNothingButAWebUrl()
        {
            await OpenUrlHelper.Open("file:///etc/hostname");
            await OpenUrlHelper.Open("javascript:alert(1)");
            await OpenUrlHelper.Open(null);
        }
    }
}
