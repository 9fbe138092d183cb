/*
 * Sends a local notification with a message, a title and an integer id; the second overload adds a
 * summary line.
 */
namespace FendeLor.Interfaces
{
    public interface ILocalNotificationsGeneric
    {
        void SendLocalNotification(string messageGeneric, string titleGeneric, int notificationIDGeneric);

        void SendLocalNotification(string messageGeneric, string summaryGeneric, string titleGeneric, int notificationIDGeneric);

    }

    
}
