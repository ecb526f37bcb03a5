/*
 * Builds and applies bsdiff-style binary patches. Create suffix-sorts the old bytes with
 * SuffixSort and Split, then walks the new bytes and uses Search to find long matches in the old
 * data. Each stretch between matches becomes one control triple plus diff and extra bytes. The
 * three blocks are bzip2-compressed one after another behind a header, which is rewritten once
 * their compressed lengths are known. Apply reads the header, opens one patch stream per block,
 * and replays the triples against the input, with every integer in the sign-magnitude form of
 * WriteInt64 and ReadInt64.
 */
using System;
using System.IO;
using ICSharpCode.SharpZipLib.BZip2;

namespace Sollavo.Runtime.Structure.Forms.Patch
{
	/// <summary>
	/// Binary patches of one file against another in the bsdiff 4 layout: a 32-byte header
	/// ("BSDIFF40", the compressed lengths of the control and diff blocks, the new length), then
	/// the bzip2-compressed control, diff and extra blocks.
	/// </summary>
	public static class BinaryPatchUtility
	{
		/// <summary>
		/// Compared with the first eight header bytes as ReadInt64 decodes them; Apply rejects a
		/// patch that does not match.
		/// </summary>
		private const long FileSignature = 0x3034464649445342L;
		private const int HeaderSize = 32;
		/// <summary>
		/// Chunk size for Apply's diff and extra copying, so blocks of any length pass through two
		/// fixed buffers.
		/// </summary>
		private const int BufferSize = 1048576;

		/// <summary>
		/// Output must allow reading and setting Position, because the header is rewritten
		/// afterwards; the patch starts at output's current position, not at zero.
		/// </summary>
		public static void Create(byte[] oldData, byte[] newData, Stream output)
		{
			if (oldData == null)
				throw new ArgumentNullException(nameof(oldData));
			if (newData == null)
				throw new ArgumentNullException(nameof(newData));
			if (output == null)
				throw new ArgumentNullException(nameof(output));

			byte[] header = new byte[HeaderSize];
			WriteInt64(FileSignature, header, 0);
			// Offsets 8 and 16 stay zero until the control and diff blocks are written and
			// measured.
			WriteInt64(newData.Length, header, 24);

			long startPosition = output.Position;
			output.Write(header, 0, header.Length);

			int[] suffixes = SuffixSort(oldData);

			// Sized to newData.Length because the diff and extra regions together cover each new
			// byte at most once.
			byte[] diffBytes = new byte[newData.Length];
			byte[] extraBytes = new byte[newData.Length];
			int diffLength = 0;
			int extraLength = 0;

			// IsStreamOwner false keeps output open when the compressor is disposed, so the next
			// block can follow on the same stream.
			using (var control = new BZip2OutputStream(output) { IsStreamOwner = false })
			{
				int scan = 0;
				int pos = 0;
				int len = 0;
				int lastScan = 0;
				int lastPos = 0;
				// lastOffset is pos - scan of the previous match, so oldData[scan + lastOffset] is
				// the byte that the previous alignment predicts.
				int lastOffset = 0;
				while (scan < newData.Length)
				{
					int oldScore = 0;

					// Skips past the previous match, then tries each later position; oldScore
					// counts how many bytes in the match window the previous alignment already
					// reproduces.
					for (int scsc = scan += len; scan < newData.Length; scan++)
					{
						len = Search(suffixes, oldData, newData, scan, 0, oldData.Length, out pos);

						for (; scsc < scan + len; scsc++)
						{
							if (scsc + lastOffset < oldData.Length && oldData[scsc + lastOffset] == newData[scsc])
								oldScore++;
						}

						// Stops when a nonzero match equals what the previous alignment gives, or
						// beats it by more than eight bytes; for example, len 20 with oldScore 10
						// stops, while len 15 with oldScore 10 keeps scanning.
						if ((len == oldScore && len != 0) || len > oldScore + 8)
							break;

						// Slides the window, because the byte at scan leaves it before scan
						// increments.
						if (scan + lastOffset < oldData.Length && oldData[scan + lastOffset] == newData[scan])
							oldScore--;
					}

					// Emits a control entry unless the match merely continues the previous
					// alignment; at the end of the data the remaining tail is always flushed.
					if (len != oldScore || scan == newData.Length)
					{
						int s = 0;
						int sf = 0;
						int lenf = 0;
						// Forward extension from the last match keeps the length lenf that
						// maximizes 2*matches - length. For example, bytes that agree, agree and
						// then differ score 1, 2 and 1, so lenf is 2.
						for (int i = 0; lastScan + i < scan && lastPos + i < oldData.Length;)
						{
							if (oldData[lastPos + i] == newData[lastScan + i])
								s++;
							i++;
							if (s * 2 - i > sf * 2 - lenf)
							{
								sf = s;
								lenf = i;
							}
						}

						// Backward extension from the new match at pos uses the same scoring and
						// never reaches before lastScan or before old index 0; it is skipped at
						// the end, where no new match exists.
						int lenb = 0;
						if (scan < newData.Length)
						{
							s = 0;
							int sb = 0;
							for (int i = 1; scan >= lastScan + i && pos >= i; i++)
							{
								if (oldData[pos - i] == newData[scan - i])
									s++;
								if (s * 2 - i > sb * 2 - lenb)
								{
									sb = s;
									lenb = i;
								}
							}
						}

						// When the two extensions overlap, picks the split point lens at which
						// bytes fitting the forward alignment most outnumber those fitting the
						// backward one, then trims both extensions to meet there.
						if (lastScan + lenf > scan - lenb)
						{
							int overlap = (lastScan + lenf) - (scan - lenb);
							s = 0;
							int ss = 0;
							int lens = 0;
							for (int i = 0; i < overlap; i++)
							{
								if (newData[lastScan + lenf - overlap + i] == oldData[lastPos + lenf - overlap + i])
									s++;
								if (newData[scan - lenb + i] == oldData[pos - lenb + i])
									s--;
								if (s > ss)
								{
									ss = s;
									lens = i + 1;
								}
							}

							lenf += lens - overlap;
							lenb -= lens;
						}

						// Differences wrap modulo 256; Apply adds the old byte back with the same
						// wraparound.
						for (int i = 0; i < lenf; i++)
							diffBytes[diffLength + i] = (byte)(newData[lastScan + i] - oldData[lastPos + i]);
						// Bytes between the forward and backward extensions have no match and go
						// to the extra block unchanged.
						for (int i = 0; i < (scan - lenb) - (lastScan + lenf); i++)
							extraBytes[extraLength + i] = newData[lastScan + lenf + i];

						diffLength += lenf;
						extraLength += (scan - lenb) - (lastScan + lenf);

						// Writes the triple: diff length, extra length, and the jump in old
						// position from the end of the forward extension to the start of the
						// backward one, which can be negative.
						byte[] buffer = new byte[8];
						WriteInt64(lenf, buffer, 0);
						control.Write(buffer, 0, 8);
						WriteInt64((scan - lenb) - (lastScan + lenf), buffer, 0);
						control.Write(buffer, 0, 8);
						WriteInt64((pos - lenb) - (lastPos + lenf), buffer, 0);
						control.Write(buffer, 0, 8);

						// The backward extension becomes the start of the next forward extension.
						lastScan = scan - lenb;
						lastPos = pos - lenb;
						lastOffset = pos - scan;
					}
				}
			}

			long controlEndPosition = output.Position;
			// The compressed control length is everything written after the header so far.
			WriteInt64(controlEndPosition - startPosition - HeaderSize, header, 8);

			using (var diff = new BZip2OutputStream(output) { IsStreamOwner = false })
			{
				diff.Write(diffBytes, 0, diffLength);
			}

			long diffEndPosition = output.Position;
			WriteInt64(diffEndPosition - controlEndPosition, header, 16);

			using (var extra = new BZip2OutputStream(output) { IsStreamOwner = false })
			{
				extra.Write(extraBytes, 0, extraLength);
			}

			// The header is written again now that the block lengths are known.
			long endPosition = output.Position;
			// Seeks back to rewrite the header with all three lengths, then returns so that output
			// is left positioned after the patch.
			output.Position = startPosition;
			output.Write(header, 0, header.Length);
			output.Position = endPosition;
		}

		/// <summary>
		/// openPatchStream is called once for the header and once for each block, so each block
		/// is read from its own stream.
		/// </summary>
		public static void Apply(Stream input, Func<Stream> openPatchStream, Stream output)
		{
			if (input == null)
				throw new ArgumentNullException(nameof(input));
			if (openPatchStream == null)
				throw new ArgumentNullException(nameof(openPatchStream));
			if (output == null)
				throw new ArgumentNullException(nameof(output));

			long controlLength, diffLength, newSize;
			// Only this first stream supplies the header; its lengths locate the blocks within the
			// other three streams.
			using (Stream patchStream = openPatchStream())
			{
				byte[] header = new byte[HeaderSize];
				patchStream.ReadExactly(header, 0, HeaderSize);

				if (ReadInt64(header, 0) != FileSignature)
					throw new InvalidOperationException("Corrupt patch.");

				controlLength = ReadInt64(header, 8);
				diffLength = ReadInt64(header, 16);
				newSize = ReadInt64(header, 24);
				// Negative lengths can appear here because ReadInt64 decodes a sign bit.
				if (controlLength < 0 || diffLength < 0 || newSize < 0)
					throw new InvalidOperationException("Corrupt patch.");
			}

			byte[] newData = new byte[BufferSize];
			byte[] oldData = new byte[BufferSize];

			// The seeks are relative to Current, so each stream returned by openPatchStream must
			// start at the patch header.
			using (Stream compressedControl = openPatchStream())
			using (Stream compressedDiff = openPatchStream())
			using (Stream compressedExtra = openPatchStream())
			{
				compressedControl.Seek(HeaderSize, SeekOrigin.Current);
				compressedDiff.Seek(HeaderSize + controlLength, SeekOrigin.Current);
				compressedExtra.Seek(HeaderSize + controlLength + diffLength, SeekOrigin.Current);

				using (Stream controlStream = new BZip2InputStream(compressedControl))
				using (Stream diffStream = new BZip2InputStream(compressedDiff))
				using (Stream extraStream = new BZip2InputStream(compressedExtra))
				{
					long[] control = new long[3];
					byte[] buffer = new byte[8];

					// oldPosition is where the next diff bytes apply in input; it advances with
					// the diff copies and by the signed third control value.
					long oldPosition = 0;
					long newPosition = 0;
					while (newPosition < newSize)
					{
						for (int i = 0; i < 3; i++)
						{
							controlStream.ReadExactly(buffer, 0, 8);
							control[i] = ReadInt64(buffer, 0);
						}

						if (newPosition + control[0] > newSize)
							throw new InvalidOperationException("Corrupt patch.");

						// The diff block holds the new bytes less the old bytes at the same place.
						input.Position = oldPosition;
						long bytesToCopy = control[0];
						while (bytesToCopy > 0)
						{
							int count = (int)Math.Min(bytesToCopy, BufferSize);
							diffStream.ReadExactly(newData, 0, count);

							// Where the diff runs past the end of input, only the available old
							// bytes are added and the remaining diff bytes are written unchanged.
							int availableOld = (int)Math.Max(0, Math.Min(count, input.Length - input.Position));
							input.ReadExactly(oldData, 0, availableOld);
							for (int index = 0; index < availableOld; index++)
								newData[index] += oldData[index];

							output.Write(newData, 0, count);
							newPosition += count;
							oldPosition += count;
							bytesToCopy -= count;
						}

						if (newPosition + control[1] > newSize)
							throw new InvalidOperationException("Corrupt patch.");

						// The extra block holds bytes taken as they are.
						bytesToCopy = control[1];
						while (bytesToCopy > 0)
						{
							int count = (int)Math.Min(bytesToCopy, BufferSize);
							extraStream.ReadExactly(newData, 0, count);
							output.Write(newData, 0, count);
							newPosition += count;
							bytesToCopy -= count;
						}

						// The seek in the old data comes after the extra bytes; the next pass sets
						// input.Position from it.
						oldPosition += control[2];
					}
				}
			}
		}

		/// <summary>
		/// Compares lexicographically over the shorter remaining length, so a prefix of the other
		/// array counts as equal and returns 0.
		/// </summary>
		private static int CompareBytes(byte[] left, int leftOffset, byte[] right, int rightOffset)
		{
			for (int index = 0; index < left.Length - leftOffset && index < right.Length - rightOffset; index++)
			{
				int diff = left[index + leftOffset] - right[index + rightOffset];
				if (diff != 0)
					return diff;
			}
			return 0;
		}

		private static int MatchLength(byte[] oldData, int oldOffset, byte[] newData, int newOffset)
		{
			int i;
			for (i = 0; i < oldData.Length - oldOffset && i < newData.Length - newOffset; i++)
			{
				if (oldData[i + oldOffset] != newData[i + newOffset])
					break;
			}
			return i;
		}

		/// <summary>
		/// Binary search of the sorted suffixes for the longest match of the new data at
		/// newOffset.
		/// </summary>
		private static int Search(int[] suffixes, byte[] oldData, byte[] newData, int newOffset, int start, int end, out int pos)
		{
			// Halves the range between start and end until they are adjacent, then keeps whichever
			// of the two suffixes shares the longer prefix. Create passes end = oldData.Length,
			// which is in range because the array holds oldData.Length + 1 entries.
			while (end - start >= 2)
			{
				int midPoint = start + (end - start) / 2;
				if (CompareBytes(oldData, suffixes[midPoint], newData, newOffset) < 0)
					start = midPoint;
				else
					end = midPoint;
			}

			int startLength = MatchLength(oldData, suffixes[start], newData, newOffset);
			int endLength = MatchLength(oldData, suffixes[end], newData, newOffset);
			if (startLength > endLength)
			{
				pos = suffixes[start];
				return startLength;
			}
			pos = suffixes[end];
			return endLength;
		}

		/// <summary>
		/// Refines the group I[start..start+len) by the key v at offset h: small groups by repeated
		/// selection of the minimum key, large ones by a three-way partition. Each resulting
		/// group's members get v set to the group's last index, and a group of one is marked -1 as
		/// sorted.
		/// </summary>
		private static void Split(int[] I, int[] v, int start, int len, int h)
		{
			if (len < 16)
			{
				int j;
				for (int k = start; k < start + len; k += j)
				{
					j = 1;
					int x = v[I[k] + h];
					for (int i = 1; k + i < start + len; i++)
					{
						if (v[I[k + i] + h] < x)
						{
							x = v[I[k + i] + h];
							j = 0;
						}
						if (v[I[k + i] + h] == x)
						{
							Swap(I, k + j, k + i);
							j++;
						}
					}
					for (int i = 0; i < j; i++)
						v[I[k + i]] = k + j - 1;
					if (j == 1)
						I[k] = -1;
				}
			}
			else
			{
				// Counts the keys below and equal to the middle key to find the bounds jj and kk
				// of the equal range, then partitions in place, with smaller keys before jj and
				// larger ones from kk onward.
				int x = v[I[start + len / 2] + h];
				int jj = 0;
				int kk = 0;
				for (int i2 = start; i2 < start + len; i2++)
				{
					if (v[I[i2] + h] < x)
						jj++;
					if (v[I[i2] + h] == x)
						kk++;
				}
				jj += start;
				kk += jj;

				int i = start;
				int j = 0;
				int k = 0;
				while (i < jj)
				{
					if (v[I[i] + h] < x)
					{
						i++;
					}
					else if (v[I[i] + h] == x)
					{
						Swap(I, i, jj + j);
						j++;
					}
					else
					{
						Swap(I, i, kk + k);
						k++;
					}
				}

				while (jj + j < kk)
				{
					if (v[I[jj + j] + h] == x)
					{
						j++;
					}
					else
					{
						Swap(I, jj + j, kk + k);
						k++;
					}
				}

				if (jj > start)
					Split(I, v, start, jj - start, h);

				for (i = 0; i < kk - jj; i++)
					v[I[jj + i]] = kk - 1;
				if (jj == kk - 1)
					I[jj] = -1;

				if (start + len > kk)
					Split(I, v, kk, start + len - kk, h);
			}
		}

		/// <summary>
		/// Larsson and Sadakane's suffix sort; entry 0 stands for the empty suffix.
		/// </summary>
		private static int[] SuffixSort(byte[] oldData)
		{
			// After the prefix sums and the shift, buckets[c] counts the bytes smaller than c, so
			// suffixes fill slots from 1 and slot 0 is left for the empty suffix; afterwards
			// buckets[c] is the last slot of c's group, which v then takes as the group rank.
			int[] buckets = new int[256];
			foreach (byte oldByte in oldData)
				buckets[oldByte]++;
			for (int i = 1; i < 256; i++)
				buckets[i] += buckets[i - 1];
			for (int i = 255; i > 0; i--)
				buckets[i] = buckets[i - 1];
			buckets[0] = 0;

			int[] I = new int[oldData.Length + 1];
			for (int i = 0; i < oldData.Length; i++)
				I[++buckets[oldData[i]]] = i;

			int[] v = new int[oldData.Length + 1];
			for (int i = 0; i < oldData.Length; i++)
				v[i] = buckets[oldData[i]];

			// A bucket holding exactly one suffix is already in its final place, so it is marked
			// -1, as is the empty suffix in slot 0.
			for (int i = 1; i < 256; i++)
			{
				if (buckets[i] == buckets[i - 1] + 1)
					I[buckets[i]] = -1;
			}
			I[0] = -1;

			for (int h = 1; I[0] != -(oldData.Length + 1); h += h)
			{
				int len = 0;
				int i = 0;
				while (i < oldData.Length + 1)
				{
					if (I[i] < 0)
					{
						len -= I[i];
						i -= I[i];
					}
					else
					{
						if (len != 0)
							I[i - len] = -len;
						len = v[I[i]] + 1 - i;
						Split(I, v, i, len, h);
						i += len;
						len = 0;
					}
				}

				if (len != 0)
					I[i - len] = -len;
			}

			// v now holds each suffix's final rank, so inverting it yields the sorted suffix
			// array.
			for (int i = 0; i < oldData.Length + 1; i++)
				I[v[i]] = i;

			return I;
		}

		private static void Swap(int[] items, int a, int b)
		{
			int t = items[a];
			items[a] = items[b];
			items[b] = t;
		}

		/// <summary>
		/// Eight bytes, least significant first, with the sign in the top bit of the last.
		/// </summary>
		private static long ReadInt64(byte[] buffer, int offset)
		{
			// Builds the magnitude from the high byte down, then applies the sign; for example,
			// bytes 05 00 00 00 00 00 00 80 decode to -5.
			long value = buffer[offset + 7] & 0x7F;
			for (int index = 6; index >= 0; index--)
			{
				value *= 256;
				value += buffer[offset + index];
			}
			if ((buffer[offset + 7] & 0x80) != 0)
				value = -value;
			return value;
		}

		private static void WriteInt64(long value, byte[] buffer, int offset)
		{
			// Uses sign-magnitude rather than two's complement: the magnitude is written low byte
			// first, and a negative value sets the top bit of byte 7.
			long valueToWrite = value < 0 ? -value : value;
			for (int index = 0; index < 8; index++)
			{
				buffer[offset + index] = unchecked((byte)valueToWrite);
				valueToWrite >>= 8;
			}
			if (value < 0)
				buffer[offset + 7] |= 0x80;
		}
	}
}
