/*
 * Keeps an identifier and a DynamicMetadata object for a descriptor and raises PropertyChanged
 * when either is replaced; Metadata and Bag both return that same metadata object.
 */
using System;
using System.ComponentModel;
using Sollavo.Core.Metadata;

namespace Sollavo.Core.Storage
{
    public abstract class DynamicDescriptorBase<TId> : IDynamicDescriptor<TId> where TId : IComparable<TId>, IEquatable<TId>
    {
        private DynamicMetadata _data;
        private TId _id;

        protected DynamicDescriptorBase()
        {
            // Going through the Data setter means OnMetadataReplaced runs during the base
            // constructor, so a derived override executes before the derived constructor body has
            // run.
            Data = new DynamicMetadata();
            _id = default(TId);
        }

        public virtual IMetadata Metadata
        {
            get { return _data; }
        }

        public virtual object Bag
        {
            get { return _data; }
        }

        protected virtual void OnMetadataReplaced()
        {
        }

        public DynamicMetadata Data
        {
            get { return _data; }
            set
            {
                _data = value;
                // Bag and Metadata return the same field, so all three names are raised before the
                // hook runs.
                OnPropertyChanged("Data");
                OnPropertyChanged("Bag");
                OnPropertyChanged("Metadata");
                OnMetadataReplaced();
            }
        }

        public virtual TId Id
        {
            get { return _id; }
            set
            {
                _id = value;
                OnPropertyChanged("Id");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string name)
        {
            // Copying to a local keeps the null check and the call on the same delegate if
            // handlers are removed in between.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }
    }
}
