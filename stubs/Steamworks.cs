/*
Stand-in for the Steam client with Steamworks.NET, which cannot run here: only what the scripts
call, plus Dispatch, the client's own part of handing a callback its data.
*/

using System.Collections.Generic;

namespace Steamworks {
	/// <summary>
	/// Sent when the Steam overlay opens (m_bActive nonzero) or closes (0).
	/// </summary>
	public struct GameOverlayActivated_t {
		public byte m_bActive;
	}

	/// <summary>
	/// A registered handler for the client's callbacks of type T.
	/// </summary>
	public class Callback<T> {
		public delegate void DispatchDelegate(T param);

		//registered callbacks
		private static List<Callback<T>> _callbacks = new List<Callback<T>>();

		private DispatchDelegate _func;

		/* CREATE */
		public static Callback<T> Create(DispatchDelegate func) {
			Callback<T> callback = new Callback<T>();
			callback._func = func;
			_callbacks.Add(callback);

			return callback;
		}

		/* UNREGISTER */
		public void Unregister() {
			_callbacks.Remove(this);
		}

		/* DISPATCH: the client's part */
		public static void Dispatch(T param) {
			foreach(Callback<T> callback in _callbacks.ToArray()) {
				callback._func(param);
			}
		}
	}
}

/// <summary>
/// Whether the Steam client runs; false until the example or a test says it does.
/// </summary>
public static class SteamManager {
	public static bool Initialized { get; set; }
}
