/*
 * Builds a separate Formula from components appended in call order. Reserve must run first,
 * because it creates the list. A function id is looked up in the function library when it is
 * added, so each function component carries its runtime function. Finish creates the Formula,
 * copies the AggregatesArrayValues flag and passes the result to the optional callback before
 * returning it.
 */
using System;
using System.Collections.Generic;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.Ast;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.Reference;

namespace Sollavo.Runtime.Calculation.Formulas;

public class BasicFormulaBuilder : IFormulaBuilder {
  readonly IFunctionLibrary _functionLibrary;
  List<IFormulaComponent> _components;
  readonly Action<IFormula> _onFormulaBuilt;

  /// <summary>
  /// onFormulaBuilt may be null, in which case Finish skips the notification.
  /// </summary>
  public BasicFormulaBuilder(IFunctionLibrary functionLibrary, Action<IFormula> onFormulaBuilt = null) {
    _functionLibrary = functionLibrary;
    _onFormulaBuilt = onFormulaBuilt;
  }

  public void AddFunction(int functionId, int numberOfArguments) {
    AddFunction(functionId, _functionLibrary.Lookup(functionId, true), numberOfArguments);
  }

  /// <summary>
  /// The flag is copied before the callback runs, so the callback sees the final value. Finish does
  /// not reset the builder.
  /// </summary>
  public virtual IFormula Finish() {
    var result = new Formula(_components);
    result.AggregatesArrayValues = AggregatesArrayValues;
    if (_onFormulaBuilt != null) {
      _onFormulaBuilt(result);
    }
    return result;
  }

  public List<IFormulaComponent> Components {
    get { return _components; }
  }

  public bool AggregatesArrayValues { get; set; }

  public void Reserve(int numComponents) {
    _components = new List<IFormulaComponent>(numComponents);
  }

  public virtual void AddConstant(Variant value) {
    AddComponent(new ConstantFormulaComponent(value));
  }

  public virtual void AddReference(IReference reference, AstReference originalReference) {
    AddComponent(new ReferenceFormulaComponent(reference));
  }

  public void AddFlowControl(FlowControl flow) {
    AddComponent(flow);
  }

  void AddComponent(IFormulaComponent component) {
    _components.Add(component);
  }

  /// <summary>
  /// Same id set as BasicFormula.AddFunction. Any matching id marks the formula, and the flag is
  /// never cleared.
  /// </summary>
  void AddFunction(int functionId, IRuntimeFunction function, int numberOfArguments) {
    switch (functionId) {
      case 399:
      case 402:
      case 405:
      case 408:
      case 468:
      case 1030:
        AggregatesArrayValues = true;
        break;
    }
    AddComponent(new FunctionRuntimeFormulaComponent(functionId, function, numberOfArguments));
  }
}
