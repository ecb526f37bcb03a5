/*
 * Holds the position, size, type and raw data of a user-defined element on a sheet, in a form that
 * binary, data contract and XML serializers can store. Every constructor ends in Initialize, which
 * clears IsModified and subscribes the element to its own PropertyChanged event. After binary or
 * data contract deserialization, OnDeserialized restores that subscription. From then on, any
 * raised change except the scale properties marks the element modified.
 */
namespace Sollavo.Runtime.UI.ViewModel.Sheet.Elements
{
    using System;
    using System.ComponentModel;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;
    using Core.Layout;
    using Presentation;
    using UniformIds;

    [Serializable]
    [DataContract]
    [XmlRoot( ElementName = "CustomUserElement", IsNullable = false )]
    public class CustomUserElement : ICustomUserElement, INotifyPropertyChanged
    {
        /// <summary>
        /// Not serialized with the element (the binary formatter cannot store delegates); an element
        /// read back listens again for its own changes.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        public CustomUserElement()
        {
            Initialize();
        }

        private void Initialize()
        {
            IsModified = false;
            ListenForChanges();
        }

        /// <summary>
        /// Creates a new argument id named after the element kind.
        /// </summary>
        public CustomUserElement( CellPresentationType type )
        {
            Id = UniformId.CreateArgumentUniformId( "CustomUserElement" );
            Type = type;

            Initialize();
        }

        public CustomUserElement( IUniformId id, System.Windows.Rect size, CellPresentationType type, byte[] data, bool canBeResized )
        {
            Id = id;
            Type = type;
            Data = data;
            CanBeResized = canBeResized;

            // These assignments run before Initialize subscribes the listener, so building an
            // element does not leave it modified.
            X = size.X;
            Y = size.Y;
            // Width and Height are truncated to whole numbers even though the properties are
            // doubles; for example, 12.8 becomes 12.
            Width = (int) size.Width;
            Height = (int) size.Height;

            Initialize();
        }

        private void ListenForChanges()
        {
            PropertyChanged += OnPropertyChanged;
        }

        [OnDeserialized]
        private void OnDeserialized( StreamingContext context )
        {
            // Deserialization skips the constructors, so the self-subscription is restored here.
            ListenForChanges();
        }

        private void OnPropertyChanged( object sender, PropertyChangedEventArgs e )
        {
            // Matches by substring, so ScaleX, ScaleY and any other property name containing Scale
            // never set the flag.
            if ( e.PropertyName.Contains( "Scale" ) )
            {
                return; // No side effects wrt to modification.
            }

            // Only setters that raise PropertyChanged reach this line. Type, CanBeResized and the
            // Max bounds are auto-properties, so setting them does not mark the element modified.
            IsModified = true;
        }

        /// <summary>
        /// Id property omits DataMemberAttribute for backward compatibility, see SS-6888.
		/// Also XmlIgnore is set because we have serialization issues if we serialize in embedded image runtime structures, see SS-9447.
        /// </summary>
        [XmlIgnore]
        public IUniformId Id 
        {
            set
            {
                // None of the serializers stores this value, so a loaded element has a null id
                // until one is assigned.
                _referencedId = value;
            }
            get
            {
                return _referencedId;
            }
        }

        // Omitted for compatibility with v11.0 and below, since we have a custom loading procedure for ppk plugin element, see SS-6888.
        [NonSerialized]
        private IUniformId _referencedId;
       
        [DataMember]
        public double X { 
            get
            {
                return _x;
            }
            set
            {
                _x = value;
                PropertyChanged?.Invoke( this, new PropertyChangedEventArgs( "X" ) );
            }
        }


        /// <summary>
        /// Not a data member, and changing it does not mark the element modified; ScaleY behaves
        /// the same way.
        /// </summary>
        [XmlIgnore]
        public double ScaleX
        {
            get
            {
                return _scaleX;
            }
            set
            {
                _scaleX = value;
                PropertyChanged?.Invoke( this, new PropertyChangedEventArgs( "ScaleX" ) );
            }
        }


        [DataMember]
        public double Y 
        { 
            get
            {
                return _y;
            }
            set
            {
                _y = value;
                PropertyChanged?.Invoke( this, new PropertyChangedEventArgs( "Y" ) );
            }
        }
        [XmlIgnore]
        public double ScaleY
        {
            get
            {
                return _scaleY;
            }
            set
            {
                _scaleY = value;
                PropertyChanged?.Invoke( this, new PropertyChangedEventArgs( "ScaleY" ) );
            }
        }

        [DataMember]
        public double Width {
            get
            {
                return _width;
            }
            set
            {
                _width = value;
                PropertyChanged?.Invoke( this, new PropertyChangedEventArgs( "Width" ) );
            }
        }


        [DataMember]
        public double Height { 
            get
            {
                return _height;
            }
            set
            {
                _height = value;
                PropertyChanged?.Invoke( this, new PropertyChangedEventArgs( "Height" ) );
            }
        }


        /// <summary>
        /// The Max bounds are neither data members nor written to XML, and setting them raises no
        /// change notification.
        /// </summary>
        [XmlIgnore]
        public double MaxX { get; set; }


        [XmlIgnore]
        public double MaxY { get; set; }


        [XmlIgnore]
        public double MaxWidth { get; set; }


        [XmlIgnore]
        public double MaxHeight { get; set; }


        [DataMember]
        public CellPresentationType Type { get; set; }


        [DataMember]
        public byte[] Data 
        { 
            get
            {
                return _data;
            }
            set
            {
                _data = value;
                PropertyChanged?.Invoke( this, new PropertyChangedEventArgs( "Data" ) );
            }
        }


        [DataMember]
        public bool CanBeResized { get; set; }

        /// <summary>
        /// Excluded from XML and not a data member, but the binary formatter still stores its
        /// backing field.
        /// </summary>
        [XmlIgnore]
        public bool IsModified { get; set; }

        private double _x;
        // Omitted for serialization, see SS-9123.
        [XmlIgnore]
        private double _scaleX;
        private double _y;
        // Omitted for serialization, see SS-9123.
        [XmlIgnore]
        private double _scaleY;
        private double _width;
        private double _height;

        private byte[] _data;
    }
}
