using System;

using Quobject.EngineIoClientDotNet.ComponentEmitter;

using Quobject.SocketIoClientDotNet.Client;



namespace SocketIOForUnity {

    public class SocketIOPlugin {



        /// <summary>

        /// event when we handle recive with EventSocket

        /// </summary>

        /// <param obj="object"></param>

        public delegate void ReciveSocketEvn(string nameEvent, object obj);



        /// <summary>
        /// Shared callback for events subscribed by name only; when null, those events are dropped.
        /// </summary>
        public ReciveSocketEvn _reciveSocketEvn;



        /// <summary>
        /// Static, so every SocketIOPlugin instance shares one connection; a second Connect from
        /// any instance returns this socket.
        /// </summary>
        private static Socket _socket;



        /// <summary>

        /// Connect to host

        /// </summary>

        /// <param name="host"></param>

        public Socket Connect(string host) {

            // An existing socket is returned as is, even if a different host is passed.
            if (_socket != null)

                return _socket;

            _socket = IO.Socket(host);

            _socket.Connect();

            return _socket;

        }



        /// <summary>

        /// Subscribe must be same name with structure_16000

        /// </summary>

        /// <param _nameEvent="structure_16000"></param>

        public void HandleReciveWithNameEvent(string _nameEvent) {

            if (_socket != null) {

                _socket.On(_nameEvent, (data) => {

                    // Read when each event arrives, so a callback set after subscribing still
                    // receives later events.
                    if (_reciveSocketEvn != null) {

                        _reciveSocketEvn(_nameEvent, data);

                    }

                });

            }

        }



        /// <summary>

        /// Receive data with nameEvent

        /// </summary>

        /// <param _nameEvent="result"></param>

        public void HandleReciveWithNameEvent(string _nameEvent, Action<object> action) {

            if (_socket != null) {

                // Each call adds another listener, so subscribing twice to one name runs the
                // action twice.
                _socket.On(_nameEvent, data => {

                    if (action != null)

                        action(data);

                });

            }

        }

        /// <summary>

        /// Send data to server

        /// </summary>

        public void SendData(string eventString, params object[] args) {

            // Throws NullReferenceException if Connect has not been called first.
            _socket.Emit(eventString, args);

        }



        /// <summary>

        /// CLose connect from server

        /// </summary>

        public void Close() {

            _socket.Close();

            _socket = null;

        }

    }

}
