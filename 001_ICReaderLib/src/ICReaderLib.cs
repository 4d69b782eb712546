/*
 * Lists the smart card readers attached through PC/SC and reads a card's identifier through one of
 * them. Each method opens its own system-scope context and disposes it before returning, so they
 * share no state and can be called in any order. Reader names from ReaderList are the strings
 * ReadID takes as its reader argument. Both methods report results as integer codes instead of
 * throwing for the PC/SC errors they catch.
 */
using System;
using System.Text;
using PCSC;
using PCSC.Iso7816;
using System.Collections.Specialized;

namespace ICReaderLib
{
    public class ICReaderLib
    {
        /// <summary>
        /// 接続されているスマートカードリーダの一覧を取得
        /// </summary>
        /// <param name="iclist">文字列配列</param>
        public int ReaderList(ref StringCollection iclist)
        {
            // 例外時のリターン値
            int ret = 0;

            try
            {
                using (var context = ContextFactory.Instance.Establish(SCardScope.System))
                {
                    var rl = context.GetReaders();
                    // A null or empty reader list returns 1 and leaves iclist untouched.
                    if (rl == null || rl.Length == 0)
                    {
                        System.Diagnostics.Debug.WriteLine("スマートカードリーダが見つかりません");
                        ret = 1;
                        return ret;
                    }

                    foreach (var readerName in rl)
                    {
                        // Names are appended, so entries already in iclist remain, and calling
                        // twice with the same collection adds each name again.
                        iclist.Add(readerName);
                    }
                }
            }
            // スマートカードのサービスが動いていない時
            catch (PCSC.Exceptions.NoServiceException)
            {
                System.Diagnostics.Debug.WriteLine("スマートカードリソースマネージャが稼働していません");
                ret = 2;
                return ret;
            }
            // その他のスマートカードエラー
            catch (PCSC.Exceptions.PCSCException)
            {
                // Return code 3 covers every PC/SC error not caught by the handler above.
                ret = 3;
                return ret;
            }
            return ret;
        }


        /// <summary>
        /// ICカードからID情報を取得する
        /// </summary>
        public int ReadID(string scard, ref string id, ref DateTime dt)
        {
            string SelectedReader = scard;


            // Establish a context
            try
            {
                using (var context = ContextFactory.Instance.Establish(SCardScope.System))
                {
                    // Connect to the Reader using a shared connection
                    try
                    {

                        using (var isoReader = context.ConnectReader(SelectedReader, SCardShareMode.Shared, SCardProtocol.Any))
                        {


                            // CLA 0xFF marks a command handled by the reader itself rather than by
                            // the card. GET DATA with P1 and P2 at zero asks the reader for the
                            // card's UID, and Le 0 requests the maximum length.
                            var apdu = new CommandApdu(IsoCase.Case2Short, isoReader.Protocol)
                            {

                                CLA = 0xFF,
                                Instruction = InstructionCode.GetData,
                                P1 = 0x00,
                                P2 = 0x00,
                                Le = 0
                            };

                            // The transaction holds the card for this exchange, and Leave leaves
                            // the card as it is when the transaction ends.
                            using (isoReader.Transaction(SCardReaderDisposition.Leave))
                            {
                                var sendPci = SCardPCI.GetPci(isoReader.Protocol);
                                var receivePci = new SCardPCI();
                                var receiveBuffer = new byte[256];

                                var command = apdu.ToArray();

                                var bytesReceived = isoReader.Transmit(sendPci, command, command.Length, receivePci, receiveBuffer, receiveBuffer.Length);

                                // Only bytesReceived bytes are parsed, and the trailing two bytes
                                // are the status word rather than data.
                                var responseApdu = new ResponseApdu(receiveBuffer, bytesReceived, IsoCase.Case2Short, isoReader.Protocol);
                                if (responseApdu.HasData)
                                {
                                    // Data bytes 04 A1 B2 become "04-A1-B2", and removing the
                                    // dashes gives "04A1B2" in upper-case hex.
                                    var sb = new StringBuilder(BitConverter.ToString(responseApdu.GetData()));

                                    sb.Replace("-", string.Empty);
                                    id = sb.ToString();
                                    // id and dt are set together only on success, so every failure
                                    // code leaves both of the caller's values unchanged.
                                    dt = DateTime.Now;
                                }
                                else
                                {
                                    // Code 1 means the response carried only a status word and no
                                    // data.
                                    return 1;
                                    
                                }
                            }
                        }
                    }
                    catch (PCSC.Exceptions.RemovedCardException)
                    {
                        // Codes 2 to 4 come from connecting, the transaction or the exchange. Card
                        // removal is caught before the general PC/SC error.
                        return 2;

                    }
                    catch (PCSC.Exceptions.PCSCException)
                    {
                        return 3;

                    }
                    catch (System.ArgumentNullException)
                    {
                        return 4;
                    }
                    return 0;
                }
            }
            // スマートカードのサービスが動いていない時
            catch (PCSC.Exceptions.NoServiceException)
            {
                // Code 5 is returned only when the context itself cannot be established. Other
                // exceptions from Establish propagate to the caller.
                return 5;
            }
        }

      
    }
}
