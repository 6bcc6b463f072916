/*
 * A ColorButton subtype that adds no behaviour of its own.
 */
namespace NordaVel.Customizations {
    public class OwnedColorButton: ColorButton {}
}
