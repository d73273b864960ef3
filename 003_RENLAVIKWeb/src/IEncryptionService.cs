/*
 * WCF contract that encrypts and decrypts string data.
 */
using System.ServiceModel;

namespace RENLAVIK.Web
{
    [ServiceContract]
    public interface IEncryptionService
    {
        [OperationContract]
        string EncryptData(string data);

        [OperationContract]
        string DecryptData(string data);
    }
}
