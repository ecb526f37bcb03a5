/*
 * A formula that is also its own builder: builder calls append components to one list, and Finish
 * returns the same instance. Reserve must run before any Add call, because it is what creates the
 * list; adding earlier throws a NullReferenceException. Accept first reports the component count
 * to the visitor, then visits each component in insertion order.
 */
using Sollavo.Core;
using System.Collections.Generic;
using System.Linq;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Runtime.Calculation.Ast;
using Sollavo.Runtime.Calculation.Formulas.Evaluation;

namespace Sollavo.Runtime.Calculation.Formulas;

public class BasicFormula : IFormulaBuilder, IFormula
{
  List<IFormulaComponent> _components;

  public void Accept<TContext, TVisitor>(TContext context, TVisitor visitor) where TVisitor : IFormulaVisitor<TContext> {
    visitor.VisitFormula(context, _components.Count);
    foreach (var c in _components) {
      c.Accept(context, visitor);
    }
  }

  IList<IFormulaComponent> IFormula.Components {
    get { return _components; }
  }

  public bool AggregatesArrayValues { get; set; }

  /// <summary>
  /// A later Reserve call replaces the list and drops every component added so far.
  /// </summary>
  void IFormulaBuilder.Reserve(int numComponents) {
    _components = new List<IFormulaComponent>(numComponents);
  }

  void IFormulaBuilder.AddConstant(Variant value) {
    _components.Add(new ConstantFormulaComponent(value));
  }

  void IFormulaBuilder.AddReference(IReference reference, AstReference originalReference) {
    _components.Add(new ReferenceFormulaComponent(reference));
  }

  /// <summary>
  /// The listed ids switch AggregatesArrayValues on. Nothing in this class ever switches it off.
  /// </summary>
  void IFormulaBuilder.AddFunction(int functionId, int numberOfArguments) {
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
    _components.Add(new FunctionFormulaComponent(functionId, numberOfArguments));
  }

  void IFormulaBuilder.AddFlowControl(FlowControl flow) {
    _components.Add(flow);
  }

  IFormula IFormulaBuilder.Finish() {
    return this;
  }

  public List<IFormulaComponent> Components { get { return _components; } }

  /// <summary>
  /// Joins each component's ToString between the "Formula[" prefix and the "]" suffix, separated by
  /// commas.
  /// </summary>
  public override string ToString() {
    return _components.JoinWithDelimiter("Formula[", ",", "]", false, ComponentToString);
  }

  private static string ComponentToString(IFormulaComponent arg) {
    return arg.ToString();
  }
} 
