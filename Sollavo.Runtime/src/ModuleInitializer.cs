/*
 * Wires runtime behaviour into the core value layer: it installs the runtime type services,
 * registers how each runtime value kind is wrapped as a Variant, adds a reference unparser
 * extender, and forces FormsetUniformIdAxis to initialise its statics.
 */
using Sollavo.Core.Values;
using Sollavo.Core.Values.Services;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Values.Arrays;
using Sollavo.Runtime.Calculation.Values.Services;

public static class ModuleInitializer
{
    public static void Initialize()
    {
        VariantTypeServices.UpdateTypeServices(new RuntimeVariantTypeServices());

        // Each factory casts the raw object to the type it is registered for and forwards it to
        // the matching RuntimeVariantTypeServices.Create overload.
        VariantFactoryRegistry.RegisterRawValueFactory<CalcValueError>(v => RuntimeVariantTypeServices.Create((CalcValueError)v));
        VariantFactoryRegistry.RegisterRawValueFactory<IReference>(v => RuntimeVariantTypeServices.Create((IReference)v));
        VariantFactoryRegistry.RegisterRawValueFactory<RuntimeLambda>(v => RuntimeVariantTypeServices.Create((RuntimeLambda)v));
        VariantFactoryRegistry.RegisterRawValueFactory<IValueArray>(v => RuntimeVariantTypeServices.Create((IValueArray)v));
        VariantFactoryRegistry.RegisterRawValueFactory<ICellDataArray>(v => RuntimeVariantTypeServices.Create((ICellDataArray)v));
        VariantFactoryRegistry.RegisterRawValueFactory<IValueArrayRef>(v => RuntimeVariantTypeServices.Create((IValueArrayRef)v));

        ReferenceUnparser.RegisterReferenceUnparserExtender(new FormsetModelReferenceUnparser());

        //Trigger the static collections inside FormsetUniformIdAxis to be created
        var uniformIdAxis = Sollavo.Runtime.Structure.Forms.Common.FormsetUniformIdAxis.Sheet;
    }
}
