/*
 * Keeps two WebSocket connections, a games socket and an events socket, each with its own
 * semaphore, cancellation source and switching flag. setupSocket and setupEventSocket return at
 * once and switch connections in the background. Each switch cancels the pending receive, takes
 * the semaphore, disposes the old socket, connects to baseURL plus the path with the json
 * subprotocol and starts a read loop. Each loop takes the semaphore per message, joins the frames
 * of one message and posts it through NSNotificationCenter; the games loop also deserializes it
 * into an SAOGame for the home view. A loop ends when its socket is not open or a receive throws.
 */
using Foundation;
using JallaTra.Core.Data;
using JallaTra.Core.Models;
using System;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UIKit;
using System.Net.WebSockets;
using Newtonsoft.Json;
using System.ComponentModel.Design;
using System.Net.NetworkInformation;

namespace VelriDor
{
    public class SocketManager : JallaTra.Core.Data.SocketManager
    {
        public ClientWebSocket ws;
        public ClientWebSocket eventWebSocket;
        /// <summary>
        /// Single shared instance, created by the static constructor; the private constructor
        /// prevents any other instance.
        /// </summary>
        private static readonly SocketManager manager;
        /// <summary>
        /// Cancelled at the start of each switch to end the receive the old read loop is waiting
        /// on, then replaced with a new source before the next connect.
        /// </summary>
        private CancellationTokenSource receiveCancelTokenSource = new CancellationTokenSource();
        private CancellationTokenSource receiveEventCancelTokenSource = new CancellationTokenSource();
        /// <summary>
        /// Guards ws, so a switch and one receive of a read loop never run at the same time.
        /// </summary>
        private static readonly SemaphoreSlim ws_semaphore = new SemaphoreSlim(1, 1);
        private static readonly SemaphoreSlim event_semaphore = new SemaphoreSlim(1, 1);
        /// <summary>
        /// Set while a switch holds the semaphore; messages read during that time are dropped.
        /// </summary>
        private bool isSwitchingSocket = false;
        private bool isSwitchingEventSocket = false;
        

        static SocketManager()
        {
            manager = new SocketManager();
        }

        private SocketManager()
        {
        }

        public static SocketManager Manager
        {
            get { return manager; }
        }

        public override void setupSocket(string path)
        {
            // The task is discarded, so the caller returns before the connection is made and gets
            // no result.
            _ = SetupSocketAsync(path);
        }

        private async Task SetupSocketAsync(string path)
        {
            // The old loop then breaks on OperationCanceledException and releases the semaphore
            // this wait needs.
            receiveCancelTokenSource.Cancel();
            await ws_semaphore.WaitAsync();
            try
            {
                isSwitchingSocket = true;
                current_path = path;
                if (ws != null)
                {
                    receiveCancelTokenSource.Cancel();
                    ws.Dispose();
                }

                // A fresh source is needed because the old one is cancelled, and its token would
                // end the first receive on the new socket at once.
                receiveCancelTokenSource = new CancellationTokenSource();
                ws = new ClientWebSocket();
                ws.Options.AddSubProtocol("json");
                // The full address is baseURL followed by the path. A failure here is caught
                // below, and no read loop is started for the new socket.
                await ws.ConnectAsync(new Uri(baseURL + path), CancellationToken.None);
                // Not awaited. The loop runs until its first semaphore wait, which completes only
                // after the finally block releases the semaphore; by then isSwitchingSocket is
                // false again.
                ReadWsSocketAsync(ws);
            }
            catch (Exception)
            {
            }
            finally
            {
                isSwitchingSocket = false;
                ws_semaphore.Release();
            }
        }

        

        private async Task ReadWsSocketAsync(ClientWebSocket webSocket)
        {
            // One 4096-byte buffer is reused for every frame of every message.
            var buffer = new ArraySegment<byte>(new byte[4096]);

            while (true)
            {
                // The semaphore is held for the whole receive, including the wait for data. A call
                // to setupSocket cancels the receive before it waits, so a switch does not hang.
                await ws_semaphore.WaitAsync();

                if (webSocket != null && webSocket.State == WebSocketState.Open)
                {
                    try
                    {
                        var receivedMsg = new StringBuilder();
                        // A fresh decoder per message carries a multi-byte UTF-8 character that is
                        // split across frames over to the next chunk, and it flushes on the last
                        // frame.
                        var decoder = Encoding.UTF8.GetDecoder();
                        // Sized with GetMaxCharCount for the buffer length, so any single frame
                        // always decodes into it.
                        var chars = new char[Encoding.UTF8.GetMaxCharCount(buffer.Count)];
                        WebSocketReceiveResult? tmessage;

                        // Read the entire message
                        do
                        {
                            tmessage = await webSocket.ReceiveAsync(buffer, receiveCancelTokenSource.Token);
                            var n = decoder.GetChars(buffer.Array, 0, tmessage.Count, chars, 0, tmessage.EndOfMessage);
                            receivedMsg.Append(chars, 0, n);
                        } while (!tmessage.EndOfMessage);

                        // Process the complete message
                        var msg = receivedMsg.ToString();
                        // Empty messages and messages read during a switch are dropped.
                        if (!isSwitchingSocket && !string.IsNullOrEmpty(msg))
                        {
                            // No message is handled while the home view's current sport Id is 6.
                            if ((UIApplication.SharedApplication?.Delegate as AppDelegate).homeView.currentSport.Id != 6)
                            {
                                try
                                {
                                    // A null result skips the game update, but the raw text is
                                    // still posted. A deserialization exception skips both, and
                                    // the loop goes on to the next message.
                                    SAOGame updatedGame = JsonConvert.DeserializeObject<SAOGame>(msg);
                                    if (updatedGame is not null)
                                    {
                                        (UIApplication.SharedApplication?.Delegate as AppDelegate).homeView.updateGames(updatedGame);
                                    }

                                    // Observers receive the raw message text under the message key
                                    // in userInfo.
                                    var dict = NSDictionary.FromObjectAndKey(new NSString(msg), new NSString("message"));
                                    NSNotificationCenter.DefaultCenter.PostNotificationName(new NSString("GAMES_SOCKET_MESSAGE"), NSObject.FromObject(this), dict);
                                }
                                catch (JsonSerializationException )
                                {
                                }
                                catch (Exception )
                                {
                                }
                            }
                        }
                    }
                    catch (OperationCanceledException )
                    {
                        // Breaking out still runs the finally block, so the semaphore is released
                        // once for this iteration.
                        break;
                    }
                    catch (ObjectDisposedException )
                    {
                        break;
                    }
                    catch (Exception )
                    {
                        break;
                    }
                    finally
                    {
                        ws_semaphore.Release();
                    }
                }
                else
                {
                    // A null or non-open socket ends the loop after giving back the semaphore it
                    // just took.
                    ws_semaphore.Release();
                    break;
                }
            }
        }

        /// <summary>
        /// Same loop for the events socket. Each complete message is posted as one
        /// SOCKET_MESSAGE notification.
        /// </summary>
        private async Task ReadEventSocketAsync(ClientWebSocket webSocket)
        {
            var buffer = new ArraySegment<byte>(new byte[4096]);

            while (true)
            {
                // Uses the event semaphore and token source, so the two sockets never block each
                // other.
                await event_semaphore.WaitAsync();

                if (webSocket != null && webSocket.State == WebSocketState.Open)
                {
                    try
                    {
                        var receivedMsg = new StringBuilder();
                        var decoder = Encoding.UTF8.GetDecoder();
                        var chars = new char[Encoding.UTF8.GetMaxCharCount(buffer.Count)];
                        WebSocketReceiveResult t;
                        do
                        {
                            t = await webSocket.ReceiveAsync(buffer, receiveEventCancelTokenSource.Token);
                            var n = decoder.GetChars(buffer.Array, 0, t.Count, chars, 0, t.EndOfMessage);
                            receivedMsg.Append(chars, 0, n);
                        } while (!t.EndOfMessage);
                        var msg = receivedMsg.ToString();
                        if (!isSwitchingEventSocket && !string.IsNullOrEmpty(msg))
                        {
                            // Same sport filter as the games loop. There is no deserialization
                            // here; only the raw text is posted.
                            if ((UIApplication.SharedApplication?.Delegate as AppDelegate).homeView.currentSport.Id != 6)
                            {
                                var dict = NSDictionary.FromObjectAndKey(new NSString(msg), new NSString("message"));
                                NSNotificationCenter.DefaultCenter.PostNotificationName(new NSString("SOCKET_MESSAGE"), NSObject.FromObject(this), dict);
                            }
                        }
                    }
                    catch (OperationCanceledException )
                    {
                        break;
                    }
                    catch (ObjectDisposedException )
                    {
                        break;
                    }
                    catch (Exception )
                    {
                        break;
                    }
                    finally
                    {
                        event_semaphore.Release();
                    }
                }
                else
                {
                    event_semaphore.Release();
                    break;
                }
            }
        }

        /// <summary>
        /// Returns before the events connection exists; the work runs in SetupEventSocketAsync.
        /// </summary>
        public override void setupEventSocket(string path)
        {
            _ = SetupEventSocketAsync(path);
        }

        private async Task SetupEventSocketAsync(string path)
        {
            // Same order as SetupSocketAsync: cancel the pending events receive, then wait for
            // that loop to release the semaphore.
            receiveEventCancelTokenSource.Cancel();
            await event_semaphore.WaitAsync();
            try
            {
                isSwitchingEventSocket = true;
                current_event_path = path;
                if (eventWebSocket != null)
                {
                    receiveEventCancelTokenSource.Cancel();
                    eventWebSocket.Dispose();
                }

                // A new source is needed because the previous one was just cancelled.
                receiveEventCancelTokenSource = new CancellationTokenSource();
                eventWebSocket = new ClientWebSocket();
                eventWebSocket.Options.AddSubProtocol("json");
                // Connects with current_event_path, which was set to path above.
                await eventWebSocket.ConnectAsync(new Uri(baseURL + current_event_path), CancellationToken.None);
                // Started under the semaphore, so its first receive waits until the finally block
                // releases it.
                ReadEventSocketAsync(eventWebSocket);
            }
            catch (Exception )
            {
            }
            finally
            {
                isSwitchingEventSocket = false;
                event_semaphore.Release();
            }
        }

    }

}
