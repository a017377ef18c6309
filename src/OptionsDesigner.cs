using System;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Security.Cryptography;

namespace DallaRex.SecurityInterface.Desktop
{
	internal sealed class OptionsDesigner
	{
		private static readonly object syncRoot;
		/// <summary>
		/// int.MaxValue and int.MinValue act as markers meaning the capacity is taken from the
		/// stream length.
		/// </summary>
		private static readonly int decryptedCapacity = int.MaxValue;
		private static readonly int inflatedCapacity = int.MinValue;
		private static readonly MemoryStream decryptedStream = SymbolCollection.reason;
		private static readonly MemoryStream inflatedStream = SymbolCollection.reason;

		static OptionsDesigner()
		{
			decryptedStream = EmulatorLoader.IncreaseReference(0);
			inflatedStream = EmulatorLoader.IncreaseReference(0);
			syncRoot = DialogDesigner.IncreaseReference();
		}

		public OptionsDesigner()
		{
		}

		private static byte[] GetPublicKeyToken(Assembly assembly)
		{
			string name = null;
			int index = 0;
			string tokenText = null;
			long tokenValue = 0;
			byte[] token = null;
			byte[] result = null;

			try {
				try {
					name = ConditionInfo.IncreaseReference(assembly);
					index = FileSerializer.IncreaseReference(name, "PublicKeyToken=");
					if (index < 0)
						index = FileSerializer.IncreaseReference(name, "publickeytoken=");
					if (index < 0) {
						result = ActivatorLayout.reason;
						return result;
					}
					// 15 is the length of both spellings searched above, so index now points at
					// the first token character.
					index = index + 15; // length of "PublicKeyToken=".

					// A token text starting with 'n' or 'N' has no token value, so the fallback
					// result is returned instead of parsing it.
					if (ActionScope.IncreaseReference(name, index) == 'n' || ActionScope.IncreaseReference(name, index) == 'N') {
						result = ActivatorLayout.reason;
						return result;
					}
					// 16 hex characters give one 64-bit value, which is 8 bytes, the DES IV
					// length.
					tokenText = NetworkInfo.IncreaseReference(name, index, 16);
					tokenValue = AddinHelper.IncreaseReference(tokenText, System.Globalization.NumberStyles.HexNumber);
					token = ReferenceResolver.IncreaseReference(tokenValue);
					MenuItemScope.IncreaseReference(token);
					result = token;
					return result;
				} catch {
				}
				return ActivatorLayout.reason;
			} catch (Exception ex) {
				DeploymentLayout.ExitToolbox(ex, assembly, name, index, tokenText, tokenValue, token, result);
				throw;
			}
		}
		internal static byte[] IncreaseReference(Stream stream)
		{
			byte[] result = null;
			object lockTaken = null;

			try {
				// The static buffers are shared, so the decode runs under syncRoot, and the
				// finally block releases it even when decoding throws.
				PcitureConverter.IncreaseReference(lockTaken = OptionsDesigner.syncRoot);
				try {
					result = ListSymbol(97L, stream);
				} finally {
					StubType.IncreaseReference(lockTaken);
				}
				return result;
			} catch (Exception ex) {
				// The exception handlers pass the current state on and then rethrow the original
				// exception.
				DeploymentLayout.ListSymbol(ex, stream, result, lockTaken);
				throw;
			}
		}
		internal static byte[] IncreaseReference(long mode, Stream stream)
		{
			byte[] result = null;

			try {
				try {
					result = IncreaseReference(stream);
				} catch (System.Security.HostProtectionException) {
					result = ListSymbol(97L, stream);
				}
				return result;
			} catch (Exception ex) {
				DeploymentLayout.ListSymbol(ex, mode, stream, result);
				throw;
			}
		}
		internal static byte[] ListSymbol(long mode, Stream stream)
		{
			Stream source = null;
			MemoryStream result = null;
			int index = 0;
			ushort flags = 0;
			DESCryptoServiceProvider des = null;
			byte[] key = null, iv = null;
			bool ivIsEmpty = false;
			byte ivByte = 0;
			ICryptoTransform decryptor = null;
			int inputBlockSize = 0;
			byte[] outputBuffer = null, inputBuffer = null;
			int position = 0, written = 0;
			byte[] finalBlock = null;
			DeflateStream inflater = null;
			int bufferSize = 0, read = 0;
			byte[] buffer = null, remaining = null, ivCopy = null;
			int ivIndex = 0;

			try {
				source = stream;
				result = SymbolCollection.reason;
				// Three values are read and discarded before the flag word; the header layout
				// depends on this exact count.
				for( index = 1; index < 4; index += 1 ) {
					SolutionConverter.IncreaseReference( stream );
				}
				flags = (ushort)SolutionConverter.IncreaseReference( stream );
				// The flag word is stored complemented, so bits 2 (decrypt) and 8 (inflate) are
				// tested only after inverting it.
				flags = (ushort)~flags;
				if ((flags & 2) != 0) {
					des = AssemblyManager.IncreaseReference();
					key = DockingPaneResolver.IncreaseReference( 8 );
					ActionTable.IncreaseReference( stream, key, 0, 8 );
					ToolbarEventArgs.IncreaseReference( des, key );
					iv = DockingPaneResolver.IncreaseReference( 8 );
					ActionTable.IncreaseReference( stream, iv, 0, 8 );
					// The IV counts as empty only if every one of its 8 bytes is zero; the first
					// non-zero byte ends the scan.
					ivIsEmpty = true;
					ivCopy = iv;
					for( ivIndex = 0; ivIndex < (int)ReferenceHelper.IncreaseReference( ivCopy ); ivIndex += 1 ) {
						ivByte = ivCopy[ivIndex];
						if (ivByte != 0) {
							ivIsEmpty = false;
							break;
						}
					}
					if (ivIsEmpty) {
						// An all-zero IV in the stream is replaced by the 8-byte public key token
						// of the assembly returned here.
						iv = GetPublicKeyToken(PluginStream.IncreaseReference());
					}

					VectorLayout.IncreaseReference(des, iv);

					if (decryptedStream == null) {
						if( decryptedCapacity == int.MaxValue ) {
							OutlineManager.IncreaseReference(decryptedStream, (int)DirectoryEventArgs.IncreaseReference(stream));
						}
						else {
							OutlineManager.IncreaseReference(decryptedStream, decryptedCapacity);
						}
					}
					ResourceStream.IncreaseReference(decryptedStream, 0L);
					decryptor = SolutionInvoker.IncreaseReference(des);
					inputBlockSize = MenuLoader.IncreaseReference(decryptor);
					ComponentType.IncreaseReference(decryptor);
					outputBuffer = DockingPaneResolver.IncreaseReference(ComponentType.IncreaseReference(decryptor));
					inputBuffer = DockingPaneResolver.IncreaseReference(MenuLoader.IncreaseReference(decryptor));
					position = (int)OptionsFactory.IncreaseReference(stream);
					// The strict comparison always leaves the last 1 to blockSize bytes for the
					// final transform. With 8-byte blocks and 20 bytes left, two blocks go here
					// and 4 bytes go to the final block; with 16 left, one block goes here and 8
					// go to the final block.
					while ((position + inputBlockSize) < DirectoryEventArgs.IncreaseReference(stream)) {
						ActionTable.IncreaseReference(stream, inputBuffer, 0, inputBlockSize);
						written = DirectoryType.IncreaseReference(decryptor, inputBuffer, 0, inputBlockSize, outputBuffer, 0);
						DiskDictionary.IncreaseReference(decryptedStream, outputBuffer, 0, written);
						position += inputBlockSize;
					}
					ActionTable.IncreaseReference(stream, inputBuffer, 0, (int)(DirectoryEventArgs.IncreaseReference(stream) - position));
					finalBlock = AssistantInfo.IncreaseReference(decryptor, inputBuffer, 0, (int)(DirectoryEventArgs.IncreaseReference(stream) - position));
					DiskDictionary.IncreaseReference(decryptedStream, finalBlock, 0, (int)ReferenceHelper.IncreaseReference(finalBlock));
					// Inflation reads from the decrypted data, rewound to its start, when both
					// flags are set.
					source = decryptedStream;
					ResourceStream.IncreaseReference(source, 0L);
					result = decryptedStream;
				}
				if ((flags & 8) != 0) {
					if (inflatedStream == null) {
						if (inflatedCapacity == int.MinValue) {
							// The inflated buffer starts at twice the source length to limit
							// regrowth.
							OutlineManager.IncreaseReference(inflatedStream, (int)DirectoryEventArgs.IncreaseReference(source) * 2);
						}
						else {
							OutlineManager.IncreaseReference(inflatedStream, inflatedCapacity);
						}
					}
					ResourceStream.IncreaseReference(inflatedStream, 0L);
					inflater = ImageHelper.IncreaseReference(source, CompressionMode.Decompress);
					bufferSize = 1000;
					buffer = DockingPaneResolver.IncreaseReference(bufferSize);

					do {
						read = ActionTable.IncreaseReference(inflater, buffer, 0, bufferSize);
						if (read > 0) {
							DiskDictionary.IncreaseReference(inflatedStream, buffer, 0, read);
						}
					} while (read >= bufferSize);

					result = inflatedStream;
				}
				// When neither flag is set, result stays at its initial value and the rest of the
				// input stream is returned unchanged.
				if (result != null) {
					return DatabaseInfo.IncreaseReference(result);
				}
				remaining = DockingPaneResolver.IncreaseReference((int)(DirectoryEventArgs.IncreaseReference(stream) - OptionsFactory.IncreaseReference(stream)));
				ActionTable.IncreaseReference(stream, remaining, 0, (int)ReferenceHelper.IncreaseReference(remaining));
				return remaining;
			} catch (Exception ex) {
				object[] state = new object[] { mode, stream, source, result, index, flags, des, key, iv, ivIsEmpty, ivByte, decryptor, inputBlockSize, outputBuffer, inputBuffer, position, written, finalBlock, inflater, bufferSize, read, buffer, remaining, ivCopy, ivIndex };
				DeploymentLayout.IncreaseReference(ex, state);
				throw;
			}
		}
	}
}
