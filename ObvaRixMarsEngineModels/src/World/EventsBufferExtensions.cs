/*
 * Combines and cleans EventsBuffer pairs without changing the inputs; each method writes into a
 * new buffer.
 */
using System.Collections.Generic;
using System.Linq;
using ObvaRix.Mars.Engine.Utils;

namespace ObvaRix.Mars.Engine.Models.World
{
	public static class EventsBufferExtensions
	{
		public static EventsBuffer Merge(this EventsBuffer a, EventsBuffer b)
		{
			// A null side counts as empty. Left entries come before right ones, and codes and
			// packets are appended in the same order so the pairs stay aligned.
			var left = a ?? EventsBuffer.Empty();
			var right = b ?? EventsBuffer.Empty();
			var buffer = EventsBuffer.Empty();
			
			buffer.Codes.AddRange(left.Codes);
			buffer.Codes.AddRange(right.Codes);
			
			buffer.Packets.AddRange(left.Packets);
			buffer.Packets.AddRange(right.Packets);
			
			return buffer;
		}

		public static EventsBuffer Filter(this EventsBuffer buffer)
		{
			var codes = buffer.Codes.ToArray();
			var count = codes.CountSafe();
			var packets = buffer.Packets.ToArray();
			
			var filteredBuffer = EventsBuffer.Empty();
			// The loop runs over the count of codes, so Packets must be at least as long as Codes.
			// Pairs whose packet is null or empty are dropped together with their code.
			for (var index = 0; index < count; index++)
			{
				var code = codes[index];
				var packet = packets[index];
				if (packet.IsNullOrEmpty())
					continue;
				
				filteredBuffer.Codes.Add(code);
				filteredBuffer.Packets.Add(packet);
			}

			return filteredBuffer;
		}
	}
}
