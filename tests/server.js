// Echo server for the tests and the example: sends every event back to its sender.
const server = require('http').createServer();
require('socket.io')(server).on('connection', socket => socket.use(packet => socket.emit(...packet)));
server.listen(process.argv[2], '127.0.0.1', () => console.log('listening'));
