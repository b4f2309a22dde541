/*
 * Delegate signature for key-down events, passing the sender and KeyDownEventArgs.
 */
namespace OMS.Utils.Events;

public delegate void KeyDownEventHandler(object sender, KeyDownEventArgs e);
