using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reactive.Disposables;
using System.Windows;
using System.Windows.Media.Imaging;
using Sollavo.Core.Collections;
using Sollavo.Core.Layout;
using Sollavo.Core.Matrix;

namespace Sollavo.Runtime.Presentation.Layout
{
	/// <summary>
	/// Layout of an image graphic. Decoded bitmaps sit in one static dictionary shared by all
	/// instances, keyed by graphic id plus a content-and-width hash.
	/// </summary>
	public class LayedOutGraphicImage : LayedOutGraphic, IRawImageSource, IDisposable
	{
		private IRawImageSource _rawSource;
		private string _hash;
		private bool _isDisposed;

    /// <summary>
    /// Records the scope depth at decode time so that closing a scope removes only the bitmaps
    /// decoded inside it.
    /// </summary>
    private class CachableBitmap
    {
      public BitmapImage Image { get; private set; }
      public int ScopeLevel { get; private set; }
			public int NumPixels { get; private set; }

      public CachableBitmap( BitmapImage image, int scopeLevel )
      {
        Image = image;
        ScopeLevel = scopeLevel;
	      NumPixels = image.PixelHeight * image.PixelWidth;
      }
    }

    /// <summary>
    /// Two keys are equal only when both Id and HashCode match.
    /// </summary>
    [DebuggerDisplay("{Id}-{HashCode}")]
    private class CompositeKey
    {
      public CompositeKey( int id, string hashCode )
      {
        Id = id;
        HashCode = hashCode;
      }

      public override bool Equals( object obj ) // don't want the base Equals(T)... we actually want Equals(object) for our ConcurrentDictionary so it must NOT BE STRONGLY TYPED! 
      {
        var key = obj as CompositeKey;
        return key != null &&
               key.Id == Id &&
               key.HashCode == HashCode;
      }

      /// <summary>
      /// Must agree with Equals. Keys are only built from a non-empty hash, so HashCode is not null
      /// here.
      /// </summary>
      public override int GetHashCode()
      {
        return Id.GetHashCode() + HashCode.GetHashCode();
      }

      public int Id { get; private set; }
      public string HashCode { get; private set; }
    }

    private static readonly MemoryHelper _memHelper = new MemoryHelper();

    /// <summary>
    /// The GC threshold is 80% of the print memory threshold.
    /// </summary>
    private static readonly double _memoryTolerance = _memHelper.PrintMemoryThreshold * 0.8;
    private static long _reclaimableMemory = 0;
    private static readonly ConcurrentDictionary<CompositeKey, CachableBitmap> BitmapDictionary = new ConcurrentDictionary<CompositeKey, CachableBitmap>();
    private static int _scopeLevel = 0;
    
    /// <summary>
    /// Each call goes one level deeper. Disposing the returned handle removes that level's bitmaps,
    /// so nested scopes must be disposed innermost first.
    /// </summary>
    public static IDisposable ScopedCache()
    {
      _scopeLevel += 1;

      // Release the bitmaps that are not being used
      return Disposable.Create( ExitScopedCache );
    }

	  private static void ExitScopedCache()
		{
			// The count is taken before removal so that a collection is considered only when this
			// scope actually removed bitmaps.
			long countBeforeRemoval = BitmapDictionary.Count;

			// Remove all the bitmaps
			foreach ( CompositeKey key in GetKeysForThisScope() )
			{
				CachableBitmap cachableBitmap;

				if ( BitmapDictionary.TryRemove( key, out cachableBitmap ) )
				{
					// This tallies pixel counts, not bytes, and the 10MB check below compares
					// against that tally.
					_reclaimableMemory += cachableBitmap.NumPixels;
				}
			}

			// Collect only when entries were dropped and the working set minus the reclaimable
			// tally is above the tolerance.
			long afterWorkingSet = Process.GetCurrentProcess().WorkingSet64;

			// if we're no longer using bitmaps, attempt to run GC since bitmaps may have been referenced prior to the calculation cycle
			if ( countBeforeRemoval > BitmapDictionary.Count && afterWorkingSet - _reclaimableMemory > _memoryTolerance )
			{
				_reclaimableMemory = 0;
				_memHelper.RunGarbageCollection();
			}

			// Decrement only after removal, because GetKeysForThisScope matches on the current
			// level.
			_scopeLevel -= 1;

			// If we're getting out of all calc cycles
			if ( _scopeLevel == 0 && _reclaimableMemory > 10485760 ) // 10MB
			{
				_reclaimableMemory = 0;
				_memHelper.RunGarbageCollection();
			}
		}
	
		private static CompositeKey[] GetKeysForThisScope()
    {
      return BitmapDictionary.Where( x => x.Value.ScopeLevel == _scopeLevel )
                             .Select( x => x.Key)
                             .ToArray();
    }

    /// <summary>
    /// A null source makes the instance its own source, reading its own Source bytes.
    /// </summary>
    public LayedOutGraphicImage( IGraphic graphic, IRawImageSource rawSource = null ) : base( graphic )
    {
      RawSource = rawSource;
      _isDisposed = false;
    }
    
    ~LayedOutGraphicImage()
    {
      Dispose( false );
    }

    public LayedOutGraphicImage DeepStaticCopy()
    {
      Update();
      // Update first so the copied bytes are current. The copy owns a separate byte array and has
      // no external source.
      return new LayedOutGraphicImage( Graphic ) { TopLeft = TopLeft, Width = Width, Height = Height, MatrixRange = MatrixRange, Source = RawSource.Source == null ? null : RawSource.Source.ToArray() };
    }
    
    public bool IsDynamic
    {
      // A self-sourced image is never dynamic and never has a new source.
      get { return RawSource == this ? false : RawSource.IsDynamic; }
    }
    
    public bool HasNewSource {
		  get { return RawSource == this ? false : RawSource.HasNewSource; }
	  }

    public IRawImageSource RawSource 
		{ 
			get { return _rawSource ?? this; } 
			set
			{
				_hash = null;
				// Assigning a source clears the cached hash, so it is recomputed from the new
				// bytes.
				_rawSource = value ?? this;
			}
		}

    public string HashCode
    {
			get
			{
				if ( _hash == null && RawSource != null && RawSource.Source != null )
				{
					int imageWidth = 0;
					IImageGraphic graphic = Graphic as IImageGraphic;
					if ( graphic != null )
					{
						// The rounded display width is part of the key, so the same bytes at 99.6
						// and 120 units get separate entries, "…_100px" and "…_120px".
						imageWidth = (int)Math.Round( graphic.Width.WpfUnits, 0, MidpointRounding.AwayFromZero );
					}

					_hash = ComputeHashCode( RawSource.Source, imageWidth );
				}
				return _hash;
			}
		}

    private static string ComputeHashCode(byte[] imgBytes, int width )
    {
      if ( imgBytes.IsNullOrEmpty() )
      { 
        return null;
      }
      var hash = Hashing.Fnv1Hash( imgBytes );
      var hashCode = hash.ToString( CultureInfo.InvariantCulture );
      return "{0}_{1}px".FormatWith( hashCode, width );
    }

    public Point TopLeft { get; set; }
    public double Width { get; set; }
    public double Height { get; set; }
    public byte[] Source { get; set; }
    public MatrixRange MatrixRange { get; set; }

    // RawImageSource is our actual source for regular images and the dynamic images need to have their source update
    public void Update()
    {
      if ( RawSource != this )
      {
        RawSource.Update();
      }

      // Clear the hash so the next HashCode read reflects any bytes that changed.
      _hash = null;
    }

    private BitmapImage CreateBitmapImage( byte[] bytes, bool scaleImage )
    {
			using ( MemoryHelper.RelieveMemoryPressure() )
			{
				var bitmap = new BitmapImage();
				using ( var ms = new MemoryStream( bytes ) )
				{
					bitmap.BeginInit();
					// OnLoad decodes fully inside EndInit, so the stream can be disposed as soon
					// as the block ends.
					bitmap.CacheOption = BitmapCacheOption.OnLoad;

					if ( scaleImage && Graphic is IImageGraphic )
					{
						double imageSize = ( (IImageGraphic)Graphic ).Width.WpfUnits;
						// With only the width set, WPF scales the height to keep the aspect ratio.
						bitmap.DecodePixelWidth = (int)Math.Round( imageSize, 0, MidpointRounding.AwayFromZero );
					}

					bitmap.StreamSource = ms;
					bitmap.EndInit();

					// Frozen bitmaps are immutable and can be shared across threads through the
					// static cache.
					bitmap.Freeze();
				}

				return bitmap;
			}
    }

    private CachableBitmap CreateCachableBitmapImage( byte[] bytes, bool scaleImage )
    {
      return new CachableBitmap(CreateBitmapImage(bytes, scaleImage), _scopeLevel);
    }

    // If not modified scale size to layout if scale size is true otherwise just cache the image as if it's not scaled to avoid scaling check
    public BitmapImage CreateBitmapImage(bool scaleImage = true)
    {
      var bytes = _rawSource.Source;
      if ( bytes == null || bytes.Length == 0 )
      {
        return null;
      }

      // Unscaled images use width 0 in the key, which keeps them apart from scaled entries with a
      // nonzero width.
      var hash = scaleImage ? HashCode : ComputeHashCode(bytes, 0);
      
      // With no graphic or no hash, the bitmap is decoded fresh and not cached.
      if ( Graphic == null || string.IsNullOrEmpty( hash ) )
      {
        return CreateBitmapImage( bytes, scaleImage );
      }

      var key = new CompositeKey( Graphic.Id, hash );

			// The image may have changed size, so we need to update the image
			if ( HasNewSource && BitmapDictionary.ContainsKey( key ) )
			{
				// Recreate the bitmap and update the dictionary
		    var updatedBitmap = CreateCachableBitmapImage( bytes, scaleImage );
		    // The replacement is tagged with the current scope level, not the level of the entry
		    // it replaces.
		    BitmapDictionary[ key ] = updatedBitmap;
		    return updatedBitmap.Image;
	    }

      // If an image with the same hash code already exists, this image can be discarded and the existing image will be used            
	    var current = BitmapDictionary.FirstOrDefault( p => p.Key.HashCode == hash );
			// This lookup matches on hash only, across all graphic ids. On an empty dictionary,
			// FirstOrDefault gives a null Key.
			if ( current.Key != null && current.Value != null && current.Key.HashCode == hash )
			{
				return current.Value.Image;
			}
			
      // Use the cached image if the key has been seen before, otherwise create and cache it
      return BitmapDictionary.GetOrAdd( key, ( k) => CreateCachableBitmapImage(bytes, scaleImage) ).Image;
    }

    public void Dispose()
    {
      Dispose( true );
    }

    // Attempt to release as many resources as possible
    private void Dispose( bool disposing )
    {
      if ( _isDisposed )
      {
        return;
      }
      // The finalizer path leaves the shared dictionary and other managed objects alone.
      if ( disposing )
      {
        // Release static references to the bitmaps of this Graphic. The static bitmaps are shared between LayedOutGraphicsImages
        if ( BitmapDictionary.Any() )
        {
          // This removes every cached bitmap for this Graphic.Id, whichever instance added it.
          // Bitmaps already returned stay usable.
          var matchingBitmaps = BitmapDictionary.Where( pair => pair.Key != null && Graphic != null && pair.Key.Id == Graphic.Id ).Select( pair => pair.Key ).ToList();
          foreach ( var key in matchingBitmaps )
          {
            CachableBitmap removed;
            BitmapDictionary.TryRemove( key, out removed );
          }
        }

        // Resets the source to the instance itself.
        RawSource = null;
        Source = null;
      }

      _isDisposed = true;
    }
  }
}
