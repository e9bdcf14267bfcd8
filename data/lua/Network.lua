-- Network: socket events from NetManager (Network.OnSocket) and the connection state the debug console reads.
Network = Network or {}
local connected = false

function Network.OnSocket(state, buffer)
    -- SocketState: 1 connect, 2 message, 3 closed, 4 error (as Framework.SocketState numbers them).
    if state == 1 then
        connected = true
    elseif state == 3 or state == 4 then
        connected = false
    end
    XDebug.Log("Network.OnSocket " .. tostring(state))
end

function Network.IsConnected()
    return connected
end

return Network
