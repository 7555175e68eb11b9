using System;
using System.Collections.Generic;
using System.Linq;
using zalnomex.CallIt.Shared.Localization;
using zalnomex.CallIt.Shared.Database;

namespace zalnomex.CallIt.Frontend.ViewModels.ContactTransfer
  {
  /// <summary>
  /// Represents the group PhoneBooks in the transfer area on the pc.
  /// </summary>
  public class PcPhoneBooksItem : TransferItem
    {
    /// <summary>
    /// Initializes a new instance of the <see cref="PcPhoneBooksItem"/>
    /// class.
    /// </summary>
    public PcPhoneBooksItem()
      {
      LocString title = new LocString();

      title.TryAddPhrase("pc:Phone Books");
      title.TryAddFallbackPhrase("pc:Phone Books");
      title.TryAddDefaultPhrase("pc:Phone Books");

      Title = title.ToString();

      DatabaseTransferContext.Current.PhoneBooksChanged += HandlePhoneBooksChanged;
      }

    /// <summary>
    /// Gets the type name of the children of the item.
    /// </summary>
    public override string ChildrenTypeName
      {
      get
        {
        LocString locString = new LocString();

        locString.TryAddPhrase("pc:Phonebook");
        locString.TryAddFallbackPhrase("global:Group");
        locString.TryAddDefaultPhrase("global:Group");

        return locString.ToString();
        }
      }

    /// <summary>
    /// Gets a value that indicates whether the children can be loaded.
    /// </summary>
    public override bool CanLoadChildren
      {
      get
        {
        return true;
        }
      }

    /// <summary>
    /// Determines whether a child can be created.
    /// </summary>
    /// <returns>true if a child can be created; otherwise, false.</returns>
    public override bool CanCreateChild()
      {
      return true;
      }

    /// <summary>
    /// Determines whether the specified child item can be deleted.
    /// </summary>
    /// <param name="child">The child item to check.</param>
    /// <returns>True if the child item can be deleted, otherwise false.</returns>
    public override bool CanDeleteChild(TransferItem child)
      {
      // The first phone book in the context's list cannot be deleted. With an empty list
      // FirstOrDefault gives null, so only a child whose PhoneBook is null would be refused.
      if (Children.Contains(child) && (child is PcPhoneBookItem) && (((PcPhoneBookItem)child).PhoneBook == DatabaseTransferContext.Current.PhoneBooks.FirstOrDefault()))
        {
        return false;
        }

      return true;
      }

    /// <summary>
    /// Determines whether the specified child item can be edited.
    /// </summary>
    /// <param name="child">The child item to check.</param>
    /// <returns>True if the child item can be edited, otherwise false.</returns>
    public override bool CanEditChild(TransferItem child)
      {
      // The same first phone book cannot be renamed either; keep this test in step with
      // CanDeleteChild.
      if (Children.Contains(child) && (child is PcPhoneBookItem) && (((PcPhoneBookItem)child).PhoneBook == DatabaseTransferContext.Current.PhoneBooks.FirstOrDefault()))
        {
        return false;
        }

      return true;
      }

    /// <summary>
    /// Creates a new child item for this item.
    /// </summary>
    public override void CreateChild()
      {
      LocString locString = new LocString();

      locString.TryAddPhrase("pc:New phone book");
      locString.TryAddFallbackPhrase("global:Group");
      locString.TryAddDefaultPhrase("global:Group");

      string title = locString.ToString();

      LocString promptLocString = new LocString();

      promptLocString.TryAddPhrase("pc:Name");
      promptLocString.TryAddFallbackPhrase("pc:Name");
      promptLocString.TryAddDefaultPhrase("pc:Name");

      string name = StaticHelper.LocStringShowInputDialog(promptLocString, locString, "", 1, LocalizationFramework.WordBreakMaxLen);

      // An empty result creates nothing.
      if (name != string.Empty)
        {
        DatabaseTransferContext dataBaseTransferContext = DatabaseTransferContext.Current;

        PhoneBook newPhoneBook = new PhoneBook();

        newPhoneBook.ItemState = ItemState.Added;
        newPhoneBook.Name = name;

        // No child is added here; UpdateChildren adds it once the phone book appears in the
        // context's list.
        dataBaseTransferContext.AddPhoneBook(newPhoneBook);
        }
      }

    /// <summary>
    /// Deletes the specified child item from this item.
    /// </summary>
    /// <param name="child">The child item to delete.</param>
    public override void DeleteChild(TransferItem child)
      {
      if (child is PcPhoneBookItem)
        {
        PcPhoneBookItem pcPhoneBookItem = (PcPhoneBookItem)child;

        // Deleting only marks the phone book and each of its entries with ItemState.Removed. The
        // child stays in Children until the context's list drops the book and UpdateChildren
        // removes it. Marked entries return no Transferable.
        pcPhoneBookItem.PhoneBook.ItemState = ItemState.Removed;

        foreach (PhoneBookEntry phoneBookEntry in pcPhoneBookItem.PhoneBook.PhoneBookEntries)
          {
          phoneBookEntry.ItemState = ItemState.Removed;
          }
        }
      }

    /// <summary>
    /// Releases all resources used by the current instance.
    /// </summary>
    public override void Dispose()
      {
      base.Dispose();
      // The context outlives this item, so the handler must be removed or the item stays
      // referenced and keeps updating.
      DatabaseTransferContext.Current.PhoneBooksChanged -= HandlePhoneBooksChanged;
      }

    /// <summary>
    /// Edits the specified child item.
    /// </summary>
    /// <param name="child">The child item to edit.</param>
    public override void EditChild(TransferItem child)
      {
      if (child is PcPhoneBookItem)
        {
        PcPhoneBookItem pcPhoneBookItem = (PcPhoneBookItem)child;

        LocString locString = new LocString();

        locString.TryAddPhrase("pc:New phone book");
        locString.TryAddFallbackPhrase("global:Group");
        locString.TryAddDefaultPhrase("global:Group");

        string title = locString.ToString();

        LocString promptLocString = new LocString();

        promptLocString.TryAddPhrase("pc:Name");
        promptLocString.TryAddFallbackPhrase("pc:Name");
        promptLocString.TryAddDefaultPhrase("pc:Name");

        string input = StaticHelper.LocStringShowInputDialog(promptLocString, locString, pcPhoneBookItem.PhoneBook.Name, 1, LocalizationFramework.WordBreakMaxLen);

        // An empty result leaves the name and the state as they were.
        if (input != string.Empty)
          {
          pcPhoneBookItem.PhoneBook.Name = input;
          if (pcPhoneBookItem.PhoneBook.ItemState != ItemState.Added) pcPhoneBookItem.PhoneBook.ItemState = ItemState.Modified;
          }
        }
      }

    /// <summary>
    /// Handles the phone books changed event.
    /// </summary>
    /// <param name="sender">Event sender.</param>
    /// <param name="e">Event arguments.</param>
    private void HandlePhoneBooksChanged(object sender, EventArgs e)
      {
      // Before loading there is nothing to sync, because LoadChildrenCore reads the current list
      // when the children load.
      if (!AreChildrenLoaded)
        {
        return;
        }

      UpdateChildren();
      }

    /// <summary>
    /// Updates the children.
    /// </summary>
    private void UpdateChildren()
      {
      // Children is changed only inside this delegate, so additions and removals run through the
      // dispatcher.
      System.Windows.Application.Current.Dispatcher.Invoke((System.Action)delegate
        {
        // Get new phone books ...

        List<PhoneBook> newPhoneBooks = DatabaseTransferContext.Current.PhoneBooks;

        // ... add new phone books ...

        foreach (var newPhoneBook in newPhoneBooks.Where(newPhoneBook => !Children.OfType<PcPhoneBookItem>().Any(phoneBookItem => phoneBookItem.PhoneBook == newPhoneBook)))
          {
          // Matching is by phone book instance, so existing items are kept and only books without
          // an item get a new one.
          Children.Add(new PcPhoneBookItem(newPhoneBook));
          }

        // ... remove deleted phone books ...

        var deletedPhoneBookItems = Children.OfType<PcPhoneBookItem>().ToList(); // avoid iteration changed message

        // An item is removed once its phone book is no longer in the list. The loop walks the copy
        // because Children changes during it.
        foreach (var deletedPhoneBookItem in deletedPhoneBookItems.Where(deletedPhoneBookItem => !newPhoneBooks.Contains(deletedPhoneBookItem.PhoneBook)))
          {
          Children.Remove(deletedPhoneBookItem);
          }
        });
      }

    /// <summary>
    /// Loads the children of this item.
    /// </summary>
    /// <returns>
    /// The loaded children.
    /// </returns>
    protected override IEnumerable<TransferItem> LoadChildrenCore()
      {
      // There is one item per phone book, in the context's order, so the first item holds the
      // protected first phone book.
      return DatabaseTransferContext.Current.PhoneBooks.Select(d => new PcPhoneBookItem(d)).Cast<TransferItem>();
      }
    }
  }
