using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;
using zalnomex.CallIt.Shared.Database;
using zalnomex.CallIt.Frontend.Extensions;
using zalnomex.CallIt.Frontend.Components.Mvvm;

namespace zalnomex.CallIt.Frontend.ViewModels.ContactTransfer
{
    /// <summary>
    /// Base node of the contact-transfer tree. Children load on demand through LoadChildrenCore,
    /// are shown sorted by Title, and inherit the filter text of their parent.
    /// </summary>
    public abstract class TransferItem : DataObject, IDisposable
    {
        bool childrenLoaded;
        bool loadInProgress;
        string filterText;

        public abstract bool CanLoadChildren { get; }

        /// <summary>
        /// Gets the children type name
        /// </summary>
        public virtual string ChildrenTypeName { get { return @"Item".ToLocalized(); } }

        /// <summary>
        /// Gets the item type name
        /// </summary>
        public virtual string ItemTypeName { get { return @"Item".ToLocalized(); } }

        /// <summary>
        /// Gets a value indicating whether the children are loaded.<br/>
        /// This property is read-only, any changes to this property will have no effect, use the LoadChildren method instead
        /// </summary>
        public bool AreChildrenLoaded
        {
            get { return childrenLoaded; }
        }

        /// <summary>
        /// Gets a value of that indicates whether the children are filtered by using the FilterChild method
        /// </summary>
        public virtual bool CanFilterChildren
        {
            get { return false; }
        }

        /// <summary>
        /// Gets the children
        /// </summary>
        public ObservableCollection<TransferItem> Children
        {
            get { return collection; }
        }
        private readonly ObservableCollection<TransferItem> collection = new ObservableCollection<TransferItem>();

        /// <summary>
        /// Gets the children view
        /// </summary>
        public ICollectionView ChildrenView
        {
            get
            {
                // GetDefaultView returns the single view WPF keeps for this collection, so every
                // binding to Children shares the same sort and filter.
                var view = CollectionViewSource.GetDefaultView(collection);

                view.SortDescriptions.Add(new SortDescription(@"Title", ListSortDirection.Ascending));

                // A true result from FilterChild keeps the child visible. The collection holds
                // only TransferItem, so the cast never yields null for a stored item.
                view.Filter += new Predicate<object>((item) =>
                    {
                        return FilterChild(item as TransferItem);
                    });

                return view;
            }
        }

        /// <summary>
        /// Gets or sets the filter text, which is passed on to all children
        /// </summary>
        public string FilterText
        {
            get { return filterText; }
            set
            {
                filterText = value;
                // This node's view is refreshed first. Each child's setter then refreshes its own
                // view, so the whole subtree is refiltered.
                ChildrenView.Refresh();

                foreach (var child in collection)
                    child.FilterText = filterText;
            }
        }

        protected TransferItem()
        {
            // An added child gets this node as Parent and the current filter text, so late
            // additions are filtered like existing ones. Only Add actions are handled here.
            collection.CollectionChanged += (d, e) =>
                {
                    if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add)
                    {
                        foreach (var item in e.NewItems.OfType<TransferItem>())
                        {
                            item.Parent = this;
                            item.FilterText = filterText;
                        }
                    }
                };
        }

        /// <summary>
        /// Gets the current item state
        /// </summary>
        public virtual ItemState ItemState
        {
            get { return ItemState.None; }
        }

        /// <summary>
        /// Gets or sets the parent item
        /// </summary>
        public TransferItem Parent
        {
            get { return parent; }
            set { parent = value; }
        }
        private TransferItem parent;

        /// <summary>
        /// Gets or sets the title
        /// </summary>
        public string Title
        {
            get { return title; }
            set
            {
                if (value != title)
                {
                    title = value;
                    NotifyPropertyChanged("Title");
                }
            }
        }
        private string title;

        /// <summary>
        /// Gets the transferable of this instance. Returns null if not transferable.
        /// </summary>
        public virtual ITransferable Transferable
        {
            get { return null; }
        }

        public virtual void AddChild(TransferItem child)
        {
            //Implement in derived classes
        }

        /// <summary>
        /// The base class offers no child operations: every Can* method returns false and the
        /// matching actions do nothing unless a derived class overrides them.
        /// </summary>
        public virtual bool CanAddChild(TransferItem child)
        {
            return false;
        }

        public virtual bool CanCreateChild()
        {
            return false;
        }

        public virtual bool CanDeleteChild(TransferItem child)
        {
            return false;
        }

        public virtual bool CanEditChild(TransferItem child)
        {
            return false;
        }

        /// <summary>
        /// Creates a child item
        /// </summary>
        public virtual void CreateChild()
        {
            //Implement in derived classes
        }

        /// <summary>
        /// Deletes the specified child
        /// </summary>
        /// <param name="child"></param>
        public virtual void DeleteChild(TransferItem child)
        {
            //Implement in derived classes
        }

        /// <summary>
        /// Edits the specified child
        /// </summary>
        /// <param name="child"></param>
        public virtual void EditChild(TransferItem child)
        {
            //Implement in derived classes
        }

        /// <summary>
        /// Loads the children
        /// </summary>
        public void LoadChildren(bool forceReload)
        {
            // A load already in progress is never restarted. Once loaded, children are kept unless
            // forceReload is true.
            if (loadInProgress)
                return;

            if (!forceReload && childrenLoaded)
                return;

            // LoadChildrenCore runs on the calling thread, and the flag stays set until the
            // dispatcher block below completes.
            loadInProgress = true;

            //Synchronously load child items
            List<TransferItem> items;
            try
            {
                items = LoadChildrenCore().ToList();
            }
            catch
            {
                loadInProgress = false;
                throw;
            }

            //Populate data on UI thread
            System.Windows.Application.Current.Dispatcher.Invoke(() =>
            {
                // Items are added in ascending Title order, the same key the view sorts by.
                Children.AddRange(items.OrderBy(d => d.Title), true);

                // Both flags change only after the items are in the collection, so calls made in
                // between return early.
                childrenLoaded = true;
                loadInProgress = false;

                ChildrenView.Refresh();
            });
        }

        protected abstract IEnumerable<TransferItem> LoadChildrenCore();

        /// <summary>
        /// Checks if the specified child item should be filtered
        /// </summary>
        /// <param name="item"></param>
        /// <returns>True if the child item should be filtered</returns>
        protected virtual bool FilterChild(TransferItem item)
        {
            // By default every child stays visible. Derived classes that filter also override
            // CanFilterChildren.
            return true;
        }

        public virtual void Dispose()
        {
        }
    }
}
