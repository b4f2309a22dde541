/*
 * Loads and holds the messages of one vendor quote for a panel. InitializeInternal reads an
 * optional VendorQuoteId from the view parameters, asks QuotingService for that quote's messages
 * and publishes them as a new observable collection. Message holds text entered in the panel, and
 * InitData and ClearDataInternal do no work.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

using MireDex.Client.Utils;

using OMS.Domain.Models;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.UserControls.Base;
using OMS.Quoting.Services;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;

namespace OMS.Quoting.ViewModels
{
  public class MessagingPanelViewModel : DetailedPanelViewModel
  {
    private ObservableCollection<MessageModel> _messages;

    private readonly QuotingService _quotingService;
    
    private string _message;

    private long _vendorQuoteId;

    public MessagingPanelViewModel(IValidationManager validationManager, ViewParams viewParams,
      NavigationManager navigationManager, Messenger messenger, QuotingService quotingService)
      : base(validationManager, viewParams, navigationManager, messenger)
    {
      _quotingService = quotingService;
    }
    
    public ObservableCollection<MessageModel> Messages
    {
      get => _messages;
      set => SetProperty(() => Messages, ref _messages, value);
    }

    public long VendorQuoteId
    {
      get => _vendorQuoteId;
      set => SetProperty(() => VendorQuoteId, ref _vendorQuoteId, value);
    }
    
    public string Message
    {
      get => _message;
      set => SetProperty(() => Message, ref _message, value);
    }

    protected override Task InitData(object param)
    {
      return Task.CompletedTask;
    }

    protected override void ClearDataInternal()
    {
    }

    protected override async Task<bool> InitializeInternal()
    {
      await base.InitializeInternal();
      
      // The id is optional; when it is absent, VendorQuoteId keeps its previous value and no
      // service call is made.
      long? vendorQuoteId = ViewParams.Get<long?>("VendorQuoteId");

      var messages = new List<MessageModel>();

      if (vendorQuoteId.HasValue)
      {
        VendorQuoteId = vendorQuoteId.Value;

        // VendorQuoteId is stored first, so the service call uses the id just read.
        messages.AddRange(await _quotingService.GetVendorQuoteMessages(VendorQuoteId));
      }
      // Messages is always replaced, so without an id the panel shows an empty list rather than
      // null.
      Messages = new ObservableCollection<MessageModel>(messages);

      return true;
    }
  }
}
