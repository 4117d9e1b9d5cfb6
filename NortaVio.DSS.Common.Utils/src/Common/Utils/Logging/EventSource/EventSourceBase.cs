/*
 * Declares an abstract event source whose logging events all take an instance id, a logger name
 * and a message, and adds helpers that send string-only payloads straight to WriteEventCore. A
 * subclass supplies the event bodies, and the helpers are there for it to use. Each helper
 * replaces null arguments with the literal "undefined" and pins every string. It then points one
 * EventData entry at each string's UTF-16 text and writes the event while the pins are still held,
 * so no object array is built for the payload.
 */
using System;
using System.Diagnostics.Tracing;

namespace NortaVio.DSS.Common.Utils.Logging.EventSource
{
    /// <summary>
    /// Must be subclassed: all ten event methods are abstract. The shared WriteEvent overloads
    /// below are concrete and marked NonEvent.
    /// </summary>
    public abstract class EventSourceBase : System.Diagnostics.Tracing.EventSource
    {
        /// <summary>
        /// Every event method here uses the same three-string signature in the same order: instance
        /// id, logger name, message.
        /// </summary>
        public abstract void Verbose(string instanceId, string loggerName, string message);

        public abstract void Info(string instanceId, string loggerName, string message);

        public abstract void Warn(string instanceId, string loggerName, string message);

        /// <summary>
        /// Error is the only event given an explicit attribute here: event id 4, Admin channel,
        /// Error level. The placeholders {0}, {1} and {2} in the message template map to the three
        /// parameters in declaration order.
        /// </summary>
        [Event(4, Channel = EventChannel.Admin, Level = EventLevel.Error,
            Message = "Instance Unique Identifier: {0}]\r\nSource: {1}\r\nMessage: {2}.")]
        public abstract void Error(string instanceId, string loggerName, string message);

        public abstract void Critical(string instanceId, string loggerName, string message);

        public abstract void TraceStart(string instanceId, string loggerName, string message);

        public abstract void TraceStop(string instanceId, string loggerName, string message);

        public abstract void Suspend(string instanceId, string loggerName, string message);

        public abstract void Resume(string instanceId, string loggerName, string message);

        public abstract void Transfer(string instanceId, string loggerName, string message);

        /// <summary>
        /// NonEvent keeps EventSource from treating this overload as an event definition, so it can
        /// serve as a plain helper for any event whose payload is four strings.
        /// </summary>
        [NonEvent]
        public unsafe void WriteEvent(int eventId, string arg1, string arg2, string arg3, string arg4)
        {
            // Null is replaced before pinning because fixed on a null string gives a null pointer,
            // and arg1.Length below would throw. A null argument becomes the 9-character
            // "undefined", which takes (9+1)*2 = 20 bytes.
            if (arg1 == null) arg1 = "undefined";
            if (arg2 == null) arg2 = "undefined";
            if (arg3 == null) arg3 = "undefined";
            if (arg4 == null) arg4 = "undefined";
            // Pinning stops the garbage collector from moving the strings while raw pointers to
            // them sit in the EventData entries. The pointers are valid only inside this block,
            // which is why WriteEventCore is called within it.
            fixed (char* ptr = arg1)
            fixed (char* ptr2 = arg2)
            fixed (char* ptr3 = arg3)
            fixed (char* ptr4 = arg4)
            {
                // Holds one entry per argument on the stack. It is released when the method
                // returns and needs no heap allocation.
                var data = stackalloc EventData[4];
                data[0].DataPointer = (IntPtr)ptr;
                // Size is in bytes: two per UTF-16 char, plus the string's terminating null char.
                // For example, "abc" gives (3+1)*2 = 8 and an empty string gives 2.
                data[0].Size = (arg1.Length + 1) * 2;
                data[1].DataPointer = (IntPtr)ptr2;
                data[1].Size = (arg2.Length + 1) * 2;
                data[2].DataPointer = (IntPtr)ptr3;
                data[2].Size = (arg3.Length + 1) * 2;
                data[3].DataPointer = (IntPtr)ptr4;
                data[3].Size = (arg4.Length + 1) * 2;
                // The count passed must equal the number of filled entries. Entry order is payload
                // order, so arg1 lands in the event's first field.
                WriteEventCore(eventId, 4, data);
            }
        }

        /// <summary>
        /// Same pattern as the four-string overload, extended to five payload strings.
        /// </summary>
        [NonEvent]
        public unsafe void WriteEvent(int eventId, string arg1, string arg2, string arg3, string arg4, string arg5)
        {
            if (arg1 == null) arg1 = "undefined";
            if (arg2 == null) arg2 = "undefined";
            if (arg3 == null) arg3 = "undefined";
            if (arg4 == null) arg4 = "undefined";
            // Each argument is checked on its own, so a mix of null and non-null strings is
            // allowed.
            if (arg5 == null) arg5 = "undefined";
            fixed (char* ptr = arg1)
            fixed (char* ptr2 = arg2)
            fixed (char* ptr3 = arg3)
            fixed (char* ptr4 = arg4)
            fixed (char* ptr5 = arg5)
            {
                var data = stackalloc EventData[5];
                data[0].DataPointer = (IntPtr)ptr;
                data[0].Size = (arg1.Length + 1) * 2;
                data[1].DataPointer = (IntPtr)ptr2;
                data[1].Size = (arg2.Length + 1) * 2;
                data[2].DataPointer = (IntPtr)ptr3;
                data[2].Size = (arg3.Length + 1) * 2;
                data[3].DataPointer = (IntPtr)ptr4;
                data[3].Size = (arg4.Length + 1) * 2;
                data[4].DataPointer = (IntPtr)ptr5;
                data[4].Size = (arg5.Length + 1) * 2;
                // Five entries are filled above, so five is passed as the count.
                WriteEventCore(eventId, 5, data);
            }
        }

        /// <summary>
        /// Six-string version of the same null-substitute, pin, describe and write sequence.
        /// </summary>
        [NonEvent]
        public unsafe void WriteEvent(int eventId, string arg1, string arg2, string arg3, string arg4, string arg5,
            string arg6)
        {
            if (arg1 == null) arg1 = "undefined";
            if (arg2 == null) arg2 = "undefined";
            if (arg3 == null) arg3 = "undefined";
            if (arg4 == null) arg4 = "undefined";
            if (arg5 == null) arg5 = "undefined";
            if (arg6 == null) arg6 = "undefined";
            fixed (char* ptr = arg1)
            fixed (char* ptr2 = arg2)
            fixed (char* ptr3 = arg3)
            fixed (char* ptr4 = arg4)
            fixed (char* ptr5 = arg5)
            fixed (char* ptr6 = arg6)
            {
                // Six entries, indexed 0 to 5, match arg1 to arg6 in order.
                var data = stackalloc EventData[6];
                data[0].DataPointer = (IntPtr)ptr;
                data[0].Size = (arg1.Length + 1) * 2;
                data[1].DataPointer = (IntPtr)ptr2;
                data[1].Size = (arg2.Length + 1) * 2;
                data[2].DataPointer = (IntPtr)ptr3;
                data[2].Size = (arg3.Length + 1) * 2;
                data[3].DataPointer = (IntPtr)ptr4;
                data[3].Size = (arg4.Length + 1) * 2;
                data[4].DataPointer = (IntPtr)ptr5;
                data[4].Size = (arg5.Length + 1) * 2;
                data[5].DataPointer = (IntPtr)ptr6;
                data[5].Size = (arg6.Length + 1) * 2;
                WriteEventCore(eventId, 6, data);
            }
        }

        /// <summary>
        /// Seven-string version. Only the count of fixed blocks and EventData entries changes.
        /// </summary>
        [NonEvent]
        public unsafe void WriteEvent(int eventId, string arg1, string arg2, string arg3, string arg4, string arg5,
            string arg6, string arg7)
        {
            if (arg1 == null) arg1 = "undefined";
            if (arg2 == null) arg2 = "undefined";
            if (arg3 == null) arg3 = "undefined";
            if (arg4 == null) arg4 = "undefined";
            if (arg5 == null) arg5 = "undefined";
            if (arg6 == null) arg6 = "undefined";
            if (arg7 == null) arg7 = "undefined";
            fixed (char* ptr = arg1)
            fixed (char* ptr2 = arg2)
            fixed (char* ptr3 = arg3)
            fixed (char* ptr4 = arg4)
            fixed (char* ptr5 = arg5)
            fixed (char* ptr6 = arg6)
            fixed (char* ptr7 = arg7)
            {
                // Seven entries are allocated. Writing past index 6 would corrupt the stack, so
                // the count and indices must grow together.
                var data = stackalloc EventData[7];
                data[0].DataPointer = (IntPtr)ptr;
                data[0].Size = (arg1.Length + 1) * 2;
                data[1].DataPointer = (IntPtr)ptr2;
                data[1].Size = (arg2.Length + 1) * 2;
                data[2].DataPointer = (IntPtr)ptr3;
                data[2].Size = (arg3.Length + 1) * 2;
                data[3].DataPointer = (IntPtr)ptr4;
                data[3].Size = (arg4.Length + 1) * 2;
                data[4].DataPointer = (IntPtr)ptr5;
                data[4].Size = (arg5.Length + 1) * 2;
                data[5].DataPointer = (IntPtr)ptr6;
                data[5].Size = (arg6.Length + 1) * 2;
                data[6].DataPointer = (IntPtr)ptr7;
                data[6].Size = (arg7.Length + 1) * 2;
                WriteEventCore(eventId, 7, data);
            }
        }

        /// <summary>
        /// Ten-string version, following the same steps as the smaller overloads.
        /// </summary>
        [NonEvent]
        public unsafe void WriteEvent(int eventId, string arg1, string arg2, string arg3, string arg4, string arg5,
            string arg6, string arg7, string arg8, string arg9, string arg10)
        {
            if (arg1 == null) arg1 = "undefined";
            if (arg2 == null) arg2 = "undefined";
            if (arg3 == null) arg3 = "undefined";
            if (arg4 == null) arg4 = "undefined";
            if (arg5 == null) arg5 = "undefined";
            if (arg6 == null) arg6 = "undefined";
            if (arg7 == null) arg7 = "undefined";
            if (arg8 == null) arg8 = "undefined";
            if (arg9 == null) arg9 = "undefined";
            if (arg10 == null) arg10 = "undefined";
            // Ten nested fixed statements keep all ten strings pinned together until
            // WriteEventCore returns.
            fixed (char* ptr = arg1)
            fixed (char* ptr2 = arg2)
            fixed (char* ptr3 = arg3)
            fixed (char* ptr4 = arg4)
            fixed (char* ptr5 = arg5)
            fixed (char* ptr6 = arg6)
            fixed (char* ptr7 = arg7)
            fixed (char* ptr8 = arg8)
            fixed (char* ptr9 = arg9)
            fixed (char* ptr10 = arg10)
            {
                // Ten entries, indexed 0 to 9, one for each argument.
                var data = stackalloc EventData[10];
                data[0].DataPointer = (IntPtr)ptr;
                data[0].Size = (arg1.Length + 1) * 2;
                data[1].DataPointer = (IntPtr)ptr2;
                data[1].Size = (arg2.Length + 1) * 2;
                data[2].DataPointer = (IntPtr)ptr3;
                data[2].Size = (arg3.Length + 1) * 2;
                data[3].DataPointer = (IntPtr)ptr4;
                data[3].Size = (arg4.Length + 1) * 2;
                data[4].DataPointer = (IntPtr)ptr5;
                data[4].Size = (arg5.Length + 1) * 2;
                data[5].DataPointer = (IntPtr)ptr6;
                data[5].Size = (arg6.Length + 1) * 2;
                data[6].DataPointer = (IntPtr)ptr7;
                data[6].Size = (arg7.Length + 1) * 2;
                data[7].DataPointer = (IntPtr)ptr8;
                data[7].Size = (arg8.Length + 1) * 2;
                data[8].DataPointer = (IntPtr)ptr9;
                data[8].Size = (arg9.Length + 1) * 2;
                data[9].DataPointer = (IntPtr)ptr10;
                data[9].Size = (arg10.Length + 1) * 2;
                // Passes ten as the count, matching the ten entries filled above.
                WriteEventCore(eventId, 10, data);
            }
        }
    }
}
