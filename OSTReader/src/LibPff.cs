/*
 * Declares the libpff C functions the reader calls through P/Invoke, plus helpers that wrap them.
 * Every call takes an error handle by reference; the helpers start it at IntPtr.Zero and pass it
 * to Ok. Ok frees any error the call allocated and turns the result code into success or failure.
 * String values are read in two calls, first the size and then a byte buffer of that size, decoded
 * as UTF-8 up to the first NUL. Free releases an item handle through libpff_item_free.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace OSTReader
{
    /// <summary>
    /// The calls of libpff (Debian's libpff1) that the reader makes, as declared in libpff.h.
    /// Each returns 1 on success, 0 where a value is not there, -1 on error.
    /// </summary>
    internal static class LibPff
    {
        /// <summary>
        /// The shared object is looked up by this name when the first call is made, so the library
        /// must be where the loader can find it.
        /// </summary>
        private const string Lib = "libpff.so.1";

        internal const int OPEN_READ = 0x01;
        /// <summary>
        /// The character 'd' converted to int, to be compared with the type that
        /// libpff_attachment_get_type returns.
        /// </summary>
        internal const int ATTACHMENT_TYPE_DATA = 'd';

        [DllImport(Lib)] internal static extern int libpff_file_initialize(out IntPtr file, ref IntPtr error);
        [DllImport(Lib)] internal static extern int libpff_file_open(IntPtr file, string filename, int access_flags, ref IntPtr error);
        [DllImport(Lib)] internal static extern int libpff_file_close(IntPtr file, ref IntPtr error);
        [DllImport(Lib)] internal static extern int libpff_file_free(ref IntPtr file, ref IntPtr error);
        [DllImport(Lib)] internal static extern int libpff_file_get_root_folder(IntPtr file, out IntPtr root_folder, ref IntPtr error);
        [DllImport(Lib)] internal static extern int libpff_file_get_message_store(IntPtr file, out IntPtr message_store, ref IntPtr error);
        [DllImport(Lib)] internal static extern void libpff_error_free(ref IntPtr error);
        [DllImport(Lib)] internal static extern int libpff_item_free(ref IntPtr item, ref IntPtr error);
        [DllImport(Lib)] internal static extern int libpff_item_get_identifier(IntPtr item, out uint identifier, ref IntPtr error);
        [DllImport(Lib)] internal static extern int libpff_item_get_number_of_sets(IntPtr item, out uint number_of_sets, ref IntPtr error);
        /// <summary>
        /// The size out-parameter is declared UIntPtr to match a native size; the byte flags
        /// argument is passed as 0 by the helpers below.
        /// </summary>
        [DllImport(Lib)] internal static extern int libpff_item_get_entry_value_utf8_string_size(IntPtr item, int set, uint entry_type, out UIntPtr size, byte flags, ref IntPtr error);
        [DllImport(Lib)] internal static extern int libpff_item_get_entry_value_utf8_string(IntPtr item, int set, uint entry_type, byte[] value, UIntPtr size, byte flags, ref IntPtr error);
        [DllImport(Lib)] internal static extern int libpff_item_get_entry_value_filetime(IntPtr item, int set, uint entry_type, out ulong value, byte flags, ref IntPtr error);
        [DllImport(Lib)] internal static extern int libpff_item_get_entry_value_32bit(IntPtr item, int set, uint entry_type, out uint value, byte flags, ref IntPtr error);
        [DllImport(Lib)] internal static extern int libpff_folder_get_utf8_name_size(IntPtr folder, out UIntPtr size, ref IntPtr error);
        [DllImport(Lib)] internal static extern int libpff_folder_get_utf8_name(IntPtr folder, byte[] value, UIntPtr size, ref IntPtr error);
        [DllImport(Lib)] internal static extern int libpff_folder_get_number_of_sub_folders(IntPtr folder, out int count, ref IntPtr error);
        [DllImport(Lib)] internal static extern int libpff_folder_get_sub_folder(IntPtr folder, int index, out IntPtr sub_folder, ref IntPtr error);
        [DllImport(Lib)] internal static extern int libpff_folder_get_number_of_sub_messages(IntPtr folder, out int count, ref IntPtr error);
        [DllImport(Lib)] internal static extern int libpff_folder_get_sub_message(IntPtr folder, int index, out IntPtr sub_message, ref IntPtr error);
        [DllImport(Lib)] internal static extern int libpff_message_get_entry_value_utf8_string_size(IntPtr message, uint entry_type, out UIntPtr size, ref IntPtr error);
        [DllImport(Lib)] internal static extern int libpff_message_get_entry_value_utf8_string(IntPtr message, uint entry_type, byte[] value, UIntPtr size, ref IntPtr error);
        [DllImport(Lib)] internal static extern int libpff_message_get_plain_text_body_size(IntPtr message, out UIntPtr size, ref IntPtr error);
        [DllImport(Lib)] internal static extern int libpff_message_get_plain_text_body(IntPtr message, byte[] value, UIntPtr size, ref IntPtr error);
        [DllImport(Lib)] internal static extern int libpff_message_get_html_body_size(IntPtr message, out UIntPtr size, ref IntPtr error);
        [DllImport(Lib)] internal static extern int libpff_message_get_html_body(IntPtr message, byte[] value, UIntPtr size, ref IntPtr error);
        [DllImport(Lib)] internal static extern int libpff_message_get_recipients(IntPtr message, out IntPtr recipients, ref IntPtr error);
        [DllImport(Lib)] internal static extern int libpff_message_get_number_of_attachments(IntPtr message, out int count, ref IntPtr error);
        [DllImport(Lib)] internal static extern int libpff_message_get_attachment(IntPtr message, int index, out IntPtr attachment, ref IntPtr error);
        [DllImport(Lib)] internal static extern int libpff_attachment_get_type(IntPtr attachment, out int type, ref IntPtr error);
        [DllImport(Lib)] internal static extern int libpff_attachment_get_data_size(IntPtr attachment, out ulong size, ref IntPtr error);
        /// <summary>
        /// Its result is declared IntPtr rather than int, so it is not checked through Ok's test
        /// for 1.
        /// </summary>
        [DllImport(Lib)] internal static extern IntPtr libpff_attachment_data_read_buffer(IntPtr attachment, byte[] buffer, UIntPtr size, ref IntPtr error);

        /// <summary>
        /// Frees an error that a call left, and tells whether the call gave its value.
        /// </summary>
        internal static bool Ok(int p_iResult, ref IntPtr p_Error)
        {
            // Ok runs after each call, so an error object left by a call is freed whether or not
            // the caller looks at it.
            if (p_Error != IntPtr.Zero)
            {
                libpff_error_free(ref p_Error);
            }
            // Only 1 counts as success: 0 (value not there) and -1 (error) both give false.
            return p_iResult == 1;
        }

        internal static void Free(ref IntPtr p_Item)
        {
            IntPtr err = IntPtr.Zero;
            // A zero handle is skipped; otherwise the handle is passed by reference to
            // libpff_item_free, and any error it leaves is freed by Ok.
            if (p_Item != IntPtr.Zero)
            {
                Ok(libpff_item_free(ref p_Item, ref err), ref err);
            }
        }

        /// <summary>
        /// A NUL-terminated UTF-8 buffer as text.
        /// </summary>
        internal static string Utf8(byte[] p_Buffer)
        {
            // Decoding stops at the first NUL, and a buffer with no NUL is decoded whole. Bytes
            // 'a', 'b', 0 give "ab".
            int iLength = Array.IndexOf(p_Buffer, (byte)0);
            return Encoding.UTF8.GetString(p_Buffer, 0, iLength < 0 ? p_Buffer.Length : iLength);
        }

        internal static string ItemString(IntPtr p_Item, int p_iSet, uint p_EntryType)
        {
            IntPtr err = IntPtr.Zero;
            UIntPtr size;
            // A failed size call and a zero size both give null, as does a failed read below.
            if (!Ok(libpff_item_get_entry_value_utf8_string_size(p_Item, p_iSet, p_EntryType, out size, 0, ref err), ref err) || size == UIntPtr.Zero)
            {
                return null;
            }
            // The buffer has exactly the reported size, and Utf8 drops everything from the first
            // NUL on.
            byte[] buffer = new byte[(int)size];
            return Ok(libpff_item_get_entry_value_utf8_string(p_Item, p_iSet, p_EntryType, buffer, size, 0, ref err), ref err) ? Utf8(buffer) : null;
        }

        /// <summary>
        /// A string of a message, read in the message's codepage.
        /// </summary>
        internal static string MessageString(IntPtr p_Message, uint p_EntryType)
        {
            IntPtr err = IntPtr.Zero;
            UIntPtr size;
            // Same two-step read as ItemString, through the message-level calls, which take no set
            // index or flags.
            if (!Ok(libpff_message_get_entry_value_utf8_string_size(p_Message, p_EntryType, out size, ref err), ref err) || size == UIntPtr.Zero)
            {
                return null;
            }
            byte[] buffer = new byte[(int)size];
            return Ok(libpff_message_get_entry_value_utf8_string(p_Message, p_EntryType, buffer, size, ref err), ref err) ? Utf8(buffer) : null;
        }

        internal static DateTime ItemTime(IntPtr p_Item, uint p_EntryType)
        {
            IntPtr err = IntPtr.Zero;
            ulong value;
            // Only set 0 is read. Zero, and values at or above the fixed upper bound, give
            // DateTime.MinValue, the marker for an unset time that the writers test for; accepted
            // values are read as UTC.
            if (Ok(libpff_item_get_entry_value_filetime(p_Item, 0, p_EntryType, out value, 0, ref err), ref err) && value > 0 && value < 2650467743999999999UL)
            {
                return DateTime.FromFileTimeUtc((long)value);
            }
            return DateTime.MinValue;
        }

        internal static uint? Item32(IntPtr p_Item, int p_iSet, uint p_EntryType)
        {
            IntPtr err = IntPtr.Zero;
            uint value;
            // Null when the value is absent or the call fails, so callers can tell a missing
            // number from zero.
            return Ok(libpff_item_get_entry_value_32bit(p_Item, p_iSet, p_EntryType, out value, 0, ref err), ref err) ? value : (uint?)null;
        }
    }
}
