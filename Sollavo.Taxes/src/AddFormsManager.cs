using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using Unity;

using Prism.Events;
using Sollavo.Core.Metadata;
using Sollavo.Core.Storage;
using Sollavo.Core.Values;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.Runtime.Structure.Forms.Client;
using Sollavo.Runtime.Structure.Forms.Common;
using Sollavo.Runtime.Structure.Forms.Masters;
using Sollavo.Runtime.Structure.Forms.Masters.Storage;
using Sollavo.Runtime.Structure.Manifests;
using Sollavo.Taxes.Messages;
using Sollavo.Taxes.Structure.Forms.Masters;
using Sollavo.UI.Wpf.UI;
using Sollavo.UI.Wpf.UI.Progress;
using Sollavo.UI.Wpf.UserInput;

namespace Sollavo.Taxes
{
		[Export(typeof (IAddFormsManager))]
		public partial class AddFormsManager : IAddFormsManager, IDisposable
		{
				private readonly IEventAggregator _eventAggregator;
				private readonly IManifestServer _manifestServer;
				private readonly IFormMasterRepository _formMasterRepository;
				private readonly IFormPropertyResolver<TaxFormDescriptor> _formPropertyResolver;

				/// <summary>
				/// One image instance is shared by every dialog this class shows.
				/// </summary>
				private static readonly Image ImgInformation = new Image
				{
						Height = 32,
						Width = 32,
						Source = new BitmapImage(new Uri("/Sollavo.Taxes;component/Images/MsgInformation.png", UriKind.Relative))
				};

				private SubscriptionToken _tokenUpdateFormsCompleteEvent;

				#region  Constructors -------------------

				[ImportingConstructor]
				public AddFormsManager(IUnityContainer container)
				{
						// With a null container, every dependency stays null and any call that
						// reaches these services throws.
						if (container == null) return;

						_eventAggregator = container.Resolve<IEventAggregator>();
						_manifestServer = container.Resolve<IManifestServer>();
						_formMasterRepository = container.Resolve<IFormMasterRepository>();
						_formPropertyResolver = container.Resolve<IFormPropertyResolver<TaxFormDescriptor>>();
				}

				/// <summary>
				/// This constructor sets no event aggregator. Flows that publish or subscribe to
				/// events need the container constructor.
				/// </summary>
				public AddFormsManager(IManifestServer manifestServer, IFormMasterRepository formMasterRepository, IFormPropertyResolver<TaxFormDescriptor> formPropertyResolver)
				{
						_manifestServer = manifestServer;
						_formMasterRepository = formMasterRepository;
						_formPropertyResolver = formPropertyResolver;
				}

				#endregion Constructors

				/// <summary>
				///     Converts the list of strings of form names into a list of TaxFormDescriptor
				/// </summary>
				/// <param name="names">list of form names</param>
				/// <param name="formset">formset the forms belong to</param>
				public IEnumerable<TaxFormDescriptor> NameToDescriptor(IEnumerable<string> names, IFormset formset)
				{
						var formsInManifest = GetFormDescriptors(names);

						// ReSharper disable once SuspiciousTypeConversion.Global
						var formInstalled = (from id in _formMasterRepository.MasterIds
								group id by id.Name
								into g
								join formDescriptor in formsInManifest on g.Key equals 
										((IHasMetadata)formDescriptor).Metadata[FormMasterMetadata.MasterName].AsString
								select g.MaxBy(i => i.Version));

						// Distinct by name protects ToDictionary from throwing on a duplicate key.
						// The dictionary maps master name to its newest installed version.
						var versionLookup = formInstalled.Distinct(x => x.Name).ToDictionary(x => x.Name, x => x.Version);

						// Each descriptor is projected into a tuple of a TaxFormDescriptor and its
						// year. Metadata that is missing falls back to an empty string or 0. The
						// year travels in the tuple because TaxFormDescriptor gets it only through
						// MasterId.
						var descriptorsAndYears = (formsInManifest
								.Select(descriptor => new
								{
										descriptor,
										// ReSharper disable once SuspiciousTypeConversion.Global
										masterName = ((IHasMetadata)descriptor).Metadata.HasValue(FormMasterMetadata.MasterName) 
												// ReSharper disable once SuspiciousTypeConversion.Global
												? ((IHasMetadata)descriptor).Metadata[FormMasterMetadata.MasterName].AsString 
												: string.Empty
								})
								.Select(a => new
								{
										a,
										name = ((IHasMetadata)a.descriptor).Metadata.HasValue(FormMasterMetadata.MenuName) 
											? ((IHasMetadata)a.descriptor).Metadata[FormMasterMetadata.MenuName].AsString
											: string.Empty
								})
								.Select(a => new
								{
										a,
										// ReSharper disable once SuspiciousTypeConversion.Global
										year = ((IHasMetadata) a.a.descriptor).Metadata.HasValue(FormMasterMetadata.Year)
												// ReSharper disable once SuspiciousTypeConversion.Global
												? ((IHasMetadata)a.a.descriptor).Metadata[FormMasterMetadata.Year].AsInt32
												: 0
								})
								.Select(a => new
								{
										a,
										// ReSharper disable once SuspiciousTypeConversion.Global
										period = ((IHasMetadata)a.a.a.descriptor).Metadata.HasValue(FormMasterMetadata.Period)
												// ReSharper disable once SuspiciousTypeConversion.Global
												? ((IHasMetadata)a.a.a.descriptor).Metadata[FormMasterMetadata.Period].AsInt32
												: 0
								})
								.Select(a => new 
								{
										a,
										// ReSharper disable once SuspiciousTypeConversion.Global
										documentName = ((IHasMetadata)a.a.a.a.descriptor).Metadata.HasValue(FormMasterMetadata.TableName)
												// ReSharper disable once SuspiciousTypeConversion.Global
												? ((IHasMetadata)a.a.a.a.descriptor).Metadata[FormMasterMetadata.TableName]
												: (Variant)string.Empty
								})
								.Select(a => new
								{
										a,
										version = versionLookup.ContainsKey(a.a.a.a.a.masterName)
												? versionLookup[a.a.a.a.a.masterName]
												: null
								})
								.Select(a => new Tuple<TaxFormDescriptor, int>(new TaxFormDescriptor
								{
										Name = a.a.a.a.a.name,
										Mastername = a.a.a.a.a.a.masterName,
										Period = a.a.a.period,
										Availability = _formPropertyResolver.ResolveAvailability(a.a.a.a.a.a.descriptor, a.version)
								}, 
										a.a.a.a.year))
								).ToList();	// this is important. no materialization will break the context of Version lookup!!!

						// Installed forms get a full id from year, master name and period so the
						// exact installed master is added. Forms not yet installed carry only name
						// and year, which is enough for the update request to find them.
						descriptorsAndYears.ForEach(r => r.Item1.MasterId = r.Item1.Availability.HasBeenInstalled()
								? FormMasterId.Create(r.Item2, r.Item1.Mastername, r.Item1.Period)
								: new FormMasterId { Name = r.Item1.Mastername, Year = r.Item2 });

						// This projects over the already built list, so MasterId stays as assigned
						// above on every enumeration.
						return descriptorsAndYears.Select(r => r.Item1);
				}

				/// <summary>
				///     Downloads and adds the forms to the specified Formset using the provided form names. The prescriptive flow is:
				///     1. NameToDescriptor(List&lt;string&gt; formList, IFormset formset) to convert name based list to descriptor based list
				///     2. DownloadAndAddFormsToFormset passing in descriptor based list
				/// </summary>
				/// <param name="formset">Target Formset</param>
				/// <param name="formList">List of forms to download and add</param>
				/// <param name="flags">Flags to direct the method's flow, <see cref="AddFormsFlags" /></param>
				/// <param name="reason">
				///     (Optional) The message in the popup, under the caption. If a new form is defined as being
				///     uninstalled (<see cref="AddFormsFlags.ListUninstalledForms" />) and the flags are also set to prompt the user
				///     (<see cref="AddFormsFlags.PromptDownload" />), then if this argument is specified, it will be used as the main
				///     message in the dialog.
				/// </param>
				/// <param name="caption">
				///     (Optional) The caption in the message box. The list of uninstalled forms is automatically
				///     set in the reason param (if those flags are set appropriately) and will be appended to this message argument.
				/// </param>
				/// <param name="addForms">(Optional) Method that adds the forms to a formset</param>
				/// <param name="selector">(Optional) Selects the form to activate, if one provided</param>
				/// <param name="callback">(Optional) Method to call when all complete</param>
				/// <remarks>
				///     The method will check the flags (<see cref="AddFormsFlags" />) to determine if the form should be downloaded before it is added (if it does not already exist)
				///     It is also possible to responsively listen to the <see cref="UpdateFormsEvent" />
				///     and <see cref="UpdateFormsEventComplete" /> events and then add the forms as needed to the formset.
				///     The addForms method should always return null or a collection of <see cref="IForm" />
				/// </remarks>
				public void DownloadAndAddFormsToFormset(
						IFormset formset, 
						IEnumerable<string> formList, 
						AddFormsFlags flags, 
						string reason = "", 
						string caption = "",
						Func<IFormset, IEnumerable<TaxFormDescriptor>, AddFormsFlags, IEnumerable<IForm>> addForms = null,
						Func<IFormset, IEnumerable<IForm>, IForm> selector = null, 
						Action<IEnumerable<Tuple<IFormset, IEnumerable<IForm>, AddFormsResult>>> callback = null)
				{
						// A single formset is wrapped as a one-item list so it goes through the
						// same path as the multi-formset overload.
						var item = new List<Tuple<IFormset, IEnumerable<TaxFormDescriptor>>> { new Tuple<IFormset, IEnumerable<TaxFormDescriptor>>(formset, NameToDescriptor(formList, formset)) };
						DownloadAndAddFormsToFormset(item, flags, reason, caption, addForms, selector, callback);
				}//fi

				/// <summary>
				///     Downloads and adds the forms to the specified Formset(s) using the provided form names. The prescriptive flow is:
				///     1. NameToDescriptor(List&lt;string&gt; formList, IFormset formset) to convert name based list to descriptor based list
				///     2. DownloadAndAddFormsToFormset passing in descriptor based list
				/// </summary>
				/// <param name="addInfo">List of Formset/Formlist pairs to add to Formset(s)</param>
				/// <param name="flags">Flags to direct the method's flow, <see cref="AddFormsFlags" /></param>
				/// <param name="reason">
				///     (Optional) The message in the popup, under the caption. If a new form is defined as being
				///     uninstalled (<see cref="AddFormsFlags.ListUninstalledForms" />) and the flags are also set to prompt the user
				///     (<see cref="AddFormsFlags.PromptDownload" />), then if this argument is specified, it will be used as the main
				///     message in the dialog.
				/// </param>
				/// <param name="caption">
				///     (Optional) The caption in the message box. The list of uninstalled forms is automatically
				///     set in the reason param (if those flags are set appropriately) and will be appended to this message argument.
				/// </param>
				/// <param name="addForms">(Optional) Method that adds the forms to a formset</param>
				/// <param name="selector">(Optional) Selects the form to activate, if one provided</param>
				/// <param name="callback">(Optional) Method to call when all complete</param>
				/// <remarks>
				///     The method will check the flags (<see cref="AddFormsFlags" />) to determine if the form should be downloaded before it is added (if it does not already exist)
				///     It is also possible to responsively listen to the <see cref="UpdateFormsEvent" />
				///     and <see cref="UpdateFormsEventComplete" /> events and then add the forms as needed to the formset.
				///     The addForms method should always return null or a collection of <see cref="IForm" />
				/// </remarks>
				public void DownloadAndAddFormsToFormset(
						IEnumerable<Tuple<IFormset, IEnumerable<string>>> addInfo, 
						AddFormsFlags flags, 
						string reason = "", 
						string caption = "", 
						Func<IFormset, IEnumerable<TaxFormDescriptor>, AddFormsFlags, IEnumerable<IForm>> addForms = null,
						Func<IFormset, IEnumerable<IForm>, IForm> selector = null, 
						Action<IEnumerable<Tuple<IFormset, IEnumerable<IForm>, AddFormsResult>>> callback = null)
				{
						var descriptorInfo = new List<Tuple<IFormset, IEnumerable<TaxFormDescriptor>>>();
						foreach (var ai in addInfo)
								descriptorInfo.Add(new Tuple<IFormset, IEnumerable<TaxFormDescriptor>>(ai.Item1, NameToDescriptor(ai.Item2, ai.Item1)));
						DownloadAndAddFormsToFormset(descriptorInfo, flags, reason, caption, addForms, selector, callback);
				}//fi

				/// <summary>
				///     Downloads the forms to the specified Formset(s) using the provided form names. The prescriptive flow is:
				///     1. NameToDescriptor(List&lt;string&gt; formList, IFormset formset) to convert name based list to descriptor based list
				///     2. DownloadFormsForFormset passing in descriptor based list
				/// </summary>
				/// <param name="downloadInfo">List of Formset/Formlist pairs to add to Formset(s)</param>
				/// <param name="flags">Flags to direct the method's flow, <see cref="AddFormsFlags" /></param>
				/// <param name="callback">Method to call when all complete</param>
				/// <param name="reason">
				///     (Optional) The message in the popup, under the caption. If a new form is defined as being
				///     uninstalled (<see cref="AddFormsFlags.ListUninstalledForms" />) and the flags are also set to prompt the user
				///     (<see cref="AddFormsFlags.PromptDownload" />), then if this argument is specified, it will be used as the main
				///     message in the dialog.
				/// </param>
				/// <param name="caption">
				///     (Optional) The caption in the message box. The list of uninstalled forms is automatically
				///     set in the reason param (if those flags are set appropriately) and will be appended to this message argument.
				/// </param>
				public void DownloadFormsForFormset(
						IEnumerable<Tuple<IFormsetDescriptor, IEnumerable<string>>> downloadInfo, 
						AddFormsFlags flags,
						Action<Tuple<OperationStatus, IEnumerable<Tuple<IFormsetDescriptor, IEnumerable<TaxFormDescriptor>>>>> callback,
						string reason = "", 
						string caption = "")
				{
						var descriptorInfo = new List<Tuple<IFormsetDescriptor, IEnumerable<TaxFormDescriptor>>>();
						foreach (var ai in downloadInfo)
								descriptorInfo.Add(new Tuple<IFormsetDescriptor, IEnumerable<TaxFormDescriptor>>(ai.Item1, NameToDescriptor(ai.Item2, null)));
						DownloadFormsForFormset(descriptorInfo, flags, callback, reason, caption);
				}//fi

				///<summary>Downloads the forms in a Formlist</summary>
				private void DownloadFormsForFormset(
						IEnumerable<Tuple<IFormsetDescriptor, IEnumerable<TaxFormDescriptor>>> downloadInfo,
						AddFormsFlags flags,
						Action<Tuple<OperationStatus, IEnumerable<Tuple<IFormsetDescriptor, IEnumerable<TaxFormDescriptor>>>>> callback,
						string reason = "",
						string caption = "")
				{
						// Everything after this line reads the same list, so the callback receives
						// exactly the pairs that were checked.
						downloadInfo = downloadInfo.ToList();		// materialize the Linq output otherwise could be shared by multiple threads in multiple places

						// Distinct drops repeated descriptors across formsets, so a form shared by
						// several formsets is requested only once.
						var forms = downloadInfo.SelectMany(t => t.Item2).Distinct().ToList();

						var formsToDownload = forms.Where(f => !f.Availability.HasBeenInstalled()).ToList();

						// When every form is already installed, no dialog or event is raised and
						// the callback reports Skipped.
						if (formsToDownload.Any())
						{
								var update = true;
								if (flags.HasFlag(AddFormsFlags.PromptDownload))
								{
										if (flags.HasFlag(AddFormsFlags.ListUninstalledForms))
										{
												// A single missing form gets a one-line message.
												// Several missing forms are listed one per line
												// under the heading. These texts replace any caption
												// and reason passed in.
												if (formsToDownload.Count() == 1)
												{
														caption = "Form Not Installed";
														reason = string.Format("The form, {0}, is not yet installed. Click Update to download the form from the web.", formsToDownload.First().Name);
												}//fi
												else
												{
														caption = "Forms Not Installed";
														reason = "The following forms are not yet installed. Click Update to download the forms from the web." + Environment.NewLine;
														foreach (var t in formsToDownload)
																reason += Environment.NewLine + t.Name;
												}//esle
										}//fi
										var buttons = new[]
										{
												new Button {IsDefault = true, Content = "_Update", Tag = "Update"},
												new Button {IsCancel = true, Content = "_Cancel", Tag = "Cancel"}
										};
										// Update goes ahead only when the dialog returns a
										// non-null result. A null result is treated as a cancel
										// and reported as Canceled.
										update = (SimpleMessage.ShowDialog(Application.Current.MainWindow, caption, reason, ImgInformation, buttons) != null);
								}//fi

								if (update)
								{
										// The request lists every form in the set, not only the
										// missing ones. The flags decide whether the update closes
										// on success and whether it waits.
										var eventArgs = new UpdateFormsEventArgs
										{
												Forms = forms.Select(f => f.MasterId).ToList(),
												CloseIfSuccessful = flags.HasFlag(AddFormsFlags.CloseOnUpdateSuccess),
												WaitForComplete = flags.HasFlag(AddFormsFlags.WaitForComplete)
										};

										// This subscription is one-shot: the handler removes
										// itself on the first completion and then reports that
										// result. PublisherThread runs the callback on whatever
										// thread publishes the completion. The last argument keeps
										// a strong reference, so the handler stays alive until it
										// unsubscribes or Dispose runs.
										SubscriptionToken token = null;
										token = _tokenUpdateFormsCompleteEvent = _eventAggregator.GetEvent<UpdateFormsEventComplete>().Subscribe(a =>
										{
												_eventAggregator.GetEvent<UpdateFormsEventComplete>().Unsubscribe(token);
												callback?.Invoke(new Tuple<OperationStatus, IEnumerable<Tuple<IFormsetDescriptor, IEnumerable<TaxFormDescriptor>>>>(a.Result, downloadInfo));
										}, ThreadOption.PublisherThread, true);

										// Publishing happens only after subscribing. A completion
										// raised synchronously during Publish is then still
										// caught.
										_eventAggregator.GetEvent<UpdateFormsEvent>().Publish(eventArgs);
								}//fi
								else
										callback?.Invoke(new Tuple<OperationStatus, IEnumerable<Tuple<IFormsetDescriptor, IEnumerable<TaxFormDescriptor>>>>(OperationStatus.CanceledByUser, downloadInfo));
						}//fi
						else
								callback?.Invoke(new Tuple<OperationStatus, IEnumerable<Tuple<IFormsetDescriptor, IEnumerable<TaxFormDescriptor>>>>(OperationStatus.Skipped, downloadInfo));
				}//fi

				/// <summary>
				///     Downloads and adds the forms to the specified Formset(s) using the provided form names.
				/// </summary>
				/// <param name="addInfo">List of Formset/Formlist pairs to add to Formset(s)</param>
				/// <param name="flags">Flags to direct the method's flow, <see cref="AddFormsFlags" /></param>
				/// <param name="reason">
				///     (Optional) The message in the popup, under the caption. If a new form is defined as being
				///     uninstalled (<see cref="AddFormsFlags.ListUninstalledForms" />) and the flags are also set to prompt the user
				///     (<see cref="AddFormsFlags.PromptDownload" />), then if this argument is specified, it will be used as the main
				///     message in the dialog.
				/// </param>
				/// <param name="caption">
				///     (Optional) The caption in the message box. The list of uninstalled forms is automatically
				///     set in the reason param (if those flags are set appropriately) and will be appended to this message argument.
				/// </param>
				/// <param name="addForms">(Optional) Method that adds the forms to a formset</param>
				/// <param name="selector">(Optional) Selects the form to activate, if one provided</param>
				/// <param name="callback">(Optional) Method to call when all complete</param>
				/// <remarks>
				///     The method will check the flags (<see cref="AddFormsFlags" />) to determine if the form should be downloaded before it is added (if it does not already exist)
				///     It is also possible to responsively listen to the <see cref="UpdateFormsEvent" />
				///     and <see cref="UpdateFormsEventComplete" /> events and then add the forms as needed to the formset.
				///     The addForms method should always return null or a collection of <see cref="IForm" />
				/// </remarks>
				private void DownloadAndAddFormsToFormset(
						IEnumerable<Tuple<IFormset, IEnumerable<TaxFormDescriptor>>> addInfo,
						AddFormsFlags flags,
						string reason = "",
						string caption = "",
						Func<IFormset, IEnumerable<TaxFormDescriptor>, AddFormsFlags, IEnumerable<IForm>> addForms = null,
						Func<IFormset, IEnumerable<IForm>, IForm> selector = null,
						Action<IEnumerable<Tuple<IFormset, IEnumerable<IForm>, AddFormsResult>>> callback = null)
				{
						// This sequence is lazy, so each later Any, Count and foreach enumerates
						// addInfo again.
						var forms = addInfo.SelectMany(t => t.Item2).Distinct();

						// With no addForms supplied, HandleAddForms adds the forms.
						if (addForms == null) addForms = HandleAddForms;

						if (forms == null) return;

						var formsToDownload = forms.Where(f => !f.Availability.HasBeenInstalled());
						if (formsToDownload.Any())
						{
								var update = true;
								if (flags.HasFlag(AddFormsFlags.PromptDownload))
								{
										if (flags.HasFlag(AddFormsFlags.ListUninstalledForms))
										{
												if (formsToDownload.Count() == 1)
												{
														caption = "Form Not Installed";
														reason = string.Format("The form, {0}, is not yet installed. Click Update to download the form from the web.", formsToDownload.First().Name);
												}//fi
												else
												{
														caption = "Forms Not Installed";
														reason = "The following forms are not yet installed. Click Update to download the forms from the web." + Environment.NewLine;
														foreach (var t in formsToDownload)
																reason += Environment.NewLine + t.Name;
												}//esle
										}//fi
										var buttons = new[]
										{
												new Button {IsDefault = true, Content = "_Update", Tag = "Update"}, new Button {IsCancel = true, Content = "_Cancel", Tag = "Cancel"}
										};
										update = (SimpleMessage.ShowDialog(Application.Current.MainWindow, caption, reason, ImgInformation, buttons) != null);
								}//fi

								// Adding is deferred until the update reports completion.
								// Otherwise, when everything is installed, forms are added right
								// away below.
								if (update)
										DownloadForms(addInfo, flags, addForms, selector, callback);
								else
								{
										// On cancel, every formset is reported as Cancelled with
										// null forms, whatever it already contains.
										callback?.Invoke(BuildResultList(addInfo.Select(f => new Tuple<IFormset, IEnumerable<IForm>>(f.Item1, null)), true));
								}//esle
						}//fi
						else
								AddFormsToFormset(addInfo, flags, addForms, selector, callback);
				}//fi

				///<summary>Downloads and adds the forms in a Formlist to the Formsets in the addInfo list</summary>
				private void DownloadForms(
						IEnumerable<Tuple<IFormset, IEnumerable<TaxFormDescriptor>>> addInfo,
						AddFormsFlags flags,
						Func<IFormset, IEnumerable<TaxFormDescriptor>, AddFormsFlags, IEnumerable<IForm>> addForms,
						Func<IFormset, IEnumerable<IForm>, IForm> selector,
						Action<IEnumerable<Tuple<IFormset, IEnumerable<IForm>, AddFormsResult>>> callback)
				{
						var forms = addInfo.SelectMany(t => t.Item2).Distinct();

						var eventArgs = new UpdateFormsEventArgs
						{
								Forms = forms.Select(f => f.MasterId).ToList(),
								CloseIfSuccessful = flags.HasFlag(AddFormsFlags.CloseOnUpdateSuccess),
								WaitForComplete = flags.HasFlag(AddFormsFlags.WaitForComplete)
						};

						// When the update completes, the stored arguments are used to add the
						// forms. The handler runs on the publisher's thread.
						SubscriptionToken token = null;
						token = _tokenUpdateFormsCompleteEvent = _eventAggregator.GetEvent<UpdateFormsEventComplete>().Subscribe(a => HandleUpdateFormsEventComplete(a, token, addInfo, flags, addForms, selector, callback), ThreadOption.PublisherThread, true);

						_eventAggregator.GetEvent<UpdateFormsEvent>().Publish(eventArgs);
				}//fi

				///<summary>Adds the forms in a Formlist to the Formsets in the addInfo list</summary>
				public void AddFormsToFormset(
						IEnumerable<Tuple<IFormset, IEnumerable<TaxFormDescriptor>>> addInfo,
						AddFormsFlags flags,
						Func<IFormset, IEnumerable<TaxFormDescriptor>, AddFormsFlags, IEnumerable<IForm>> addForms,
						Func<IFormset, IEnumerable<IForm>, IForm> selector,
						Action<IEnumerable<Tuple<IFormset, IEnumerable<IForm>, AddFormsResult>>> callback)
				{
						if (addForms == null)
								addForms = HandleAddForms;

						IEnumerable<IForm> addedForms = new List<IForm>();
						var results = new List<Tuple<IFormset, IEnumerable<IForm>>>();

						foreach (var f in addInfo)
						{
								// A null return is allowed. It is recorded as is and later yields
								// an Unsuccessful result for that formset.
								var formsAdded = addForms(f.Item1, f.Item2, flags);
								if (formsAdded != null)
										addedForms = addedForms.Concat(formsAdded);
								results.Add(new Tuple<IFormset, IEnumerable<IForm>>(f.Item1, formsAdded));

								// The selector runs only when exactly one formset is being
								// handled, so activation is never ambiguous across formsets.
								if((selector == null) || (addInfo.Count() != 1)) continue;

								var form = selector(f.Item1, formsAdded);
								// The chosen form is activated by publishing its key. A null
								// choice leaves the active form unchanged.
								if (form != null)
										_eventAggregator.GetEvent<SetActiveFormEvent>().Publish(new SetActiveFormEventArgs(form.FormKey));
						}//rof

						callback?.Invoke(BuildResultList(results));
				}//fi

				/// <summary>
				/// Add the specific forms to the specified formset
				/// </summary>
				/// <param name="formset">The formset in question</param>
				/// <param name="forms">The collection of forms that should be added to the formset</param>
				/// <param name="flags">Action flags</param>
				public IList<IForm> HandleAddForms(IFormset formset, IEnumerable<TaxFormDescriptor> forms, AddFormsFlags flags)
				{
						IList<IForm> added = new List<IForm>();

						// Descriptors are resolved again from master names, so a download that
						// just finished is reflected in Availability and MasterId.
						var formDescriptors = NameToDescriptor(forms.Select(f => f.Mastername), formset);

						// The wait cursor covers every AddForm call and is restored even if one
						// throws.
						using (new WaitCursor())
						{
								foreach (var formDescriptor in formDescriptors)
								{
										IForm form = null;

										//check to see if the form already exists in the formset
										//if it does and is not a duplicate, we just use it
										if ((formset.GetForm(formDescriptor.Mastername) == null) || flags.HasFlag(AddFormsFlags.AddDuplicates))
												form = formset.AddForm(formDescriptor.MasterId);
										else
												form = formset.GetForm(formDescriptor.Mastername);

										// Forms that AddForm could not create are left out of the
										// result.
										if (form != null) added.Add(form);
								}//rof
						}

						return added;
				}//fi

				private void HandleUpdateFormsEventComplete(UpdateFormsEventArgs args,
						SubscriptionToken token,
						IEnumerable<Tuple<IFormset, IEnumerable<TaxFormDescriptor>>> addInfo,
						AddFormsFlags flags,
						Func<IFormset, IEnumerable<TaxFormDescriptor>, AddFormsFlags, IEnumerable<IForm>> addForms,
						Func<IFormset, IEnumerable<IForm>, IForm> selector,
						Action<IEnumerable<Tuple<IFormset, IEnumerable<IForm>, AddFormsResult>>> callback)
				{
						// This removes the one-shot subscription before adding forms, so a later
						// completion event does not add them a second time.
						_eventAggregator.GetEvent<UpdateFormsEventComplete>().Unsubscribe(token);
						AddFormsToFormset(addInfo, flags, addForms, selector, callback);
				}//fi

				/// <summary>
				/// This turns each formset and its forms into a result. A null input gives null,
				/// and canceled marks every entry Cancelled.
				/// </summary>
				private IEnumerable<Tuple<IFormset, IEnumerable<IForm>, AddFormsResult>> BuildResultList(IEnumerable<Tuple<IFormset, IEnumerable<IForm>>> items, bool canceled = false)
				{
						if (items == null) return null;

						var results = new List<Tuple<IFormset, IEnumerable<IForm>, AddFormsResult>>();

						foreach (var item in items)
						{
								AddFormsResult result;
								var formItems = item.Item2;
								if (canceled)
										result = AddFormsResult.Cancelled;
								else
								{
										// Success means at least one non-null form was returned. A
										// null or empty list, or one holding only nulls, counts as
										// Unsuccessful.
										if ((formItems != null) && formItems.Any(f => f != null))
												result = AddFormsResult.Successful;
										else
												result = AddFormsResult.Unsuccessful;
								}//esle
								results.Add(new Tuple<IFormset, IEnumerable<IForm>, AddFormsResult>(item.Item1, formItems, result));
						}//rof

						return results;
				}//fi

				public void Dispose()
				{
						// This removes a subscription that is still pending if the manager goes
						// away before the update completes; a manager built without an event
						// aggregator has none.
						_eventAggregator?.GetEvent<UpdateFormsEventComplete>().Unsubscribe(_tokenUpdateFormsCompleteEvent);
				}
		}//endc
}//end
