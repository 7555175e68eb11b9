using System.Collections.Generic;
using zalnomex.CallIt.Shared.Database;
using zalnomex.CallIt.Shared.Localization;

namespace zalnomex.CallIt.Frontend.ViewModels.ContactTransfer
  {
  /// <summary>
  /// Represents a phone book entry in the transfer area.
  /// </summary>
  public class PhoneBookEntryItem : TransferItem
    {
    /// <summary>
    /// Holds the entry.
    /// </summary>
    private readonly PhoneBookEntry entry;

    /// <summary>
    /// Initializes a new instance of the <see cref="PhoneBookEntryItem"/>
    /// class.
    /// </summary>
    /// <param name="entry">The entry.</param>
    public PhoneBookEntryItem(PhoneBookEntry entry)
      {
      this.entry = entry;
      // Any property change on the entry rebuilds the title and raises Name, whichever property
      // changed.
      this.entry.PropertyChanged += delegate
        {
        UpdateTitle();
        OnPropertyChanged("Name");
        };

      // The handler only reacts to later changes, so the title is set once here.
      UpdateTitle();
      }

    /// <summary>
    /// Gets the type name of the item.
    /// </summary>
    public override string ItemTypeName
      {
      get
        {
        LocString locString = new LocString();

        locString.TryAddPhrase("pc:Phone book entry");
        locString.TryAddFallbackPhrase("global:Phone book entry");
        locString.TryAddDefaultPhrase("global:Phone book entry");

        return locString.ToString();
        }
      }

    /// <summary>
    /// Gets a boolean value that indicates whether the children of the
    /// item can be loaded.
    /// </summary>
    public override bool CanLoadChildren
      {
      get
        {
        // An entry is a leaf, and LoadChildrenCore returns an empty sequence.
        return false;
        }
      }

    /// <summary>
    /// Gets the phone book entry.
    /// </summary>
    public PhoneBookEntry Entry
      {
      get
        {
        return entry;
        }
      }

    /// <summary>
    /// Gets the item state.
    /// </summary>
    public override ItemState ItemState
      {
      get
        {
        return entry.ItemState;
        }
      }

    /// <summary>
    /// Gets the transferable for the transfer context.
    /// </summary>
    public override ITransferable Transferable
      {
      get
        {
        // A deleted entry gives null, so nothing is sent to the device for it.
        if (entry.ItemState != ItemState.Removed)
          {
          return TransferTools.CreateTransferablePhoneBookEntry(entry);
          }

        return null;
        }
      }

    /// <summary>
    /// Updates the title.
    /// </summary>
    private void UpdateTitle()
      {
      Title = entry.Name;
      }

    /// <summary>
    /// Loads the children of this item.
    /// </summary>
    /// <returns>
    /// The loaded children.
    /// </returns>
    protected override IEnumerable<TransferItem> LoadChildrenCore()
      {
      yield break;
      }
    }
  }
