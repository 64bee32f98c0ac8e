/*
 * Keeps the app's trial and activation state in two places: a file whose first line holds the
 * encrypted activation code and whose second line holds the encrypted expiry date as a tick count,
 * and a registry value "LOC" under HKLM holding an encrypted lock flag. PromptForActivation reads
 * both stores, starts a 14-day evaluation when nothing is stored, and hands back the code, days
 * left and lock flag through ref parameters. SoftwareExpired then takes those values, decides
 * whether the app may run and updates the lock flag. Every stored string passes through
 * EncryptString or DecryptString, which share one static TripleDES instance.
 */
using System;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using GarsaNor;
using Microsoft.Win32;

namespace ChildCheckIn.Helpers {
    public static class ActivationHelper {
        /// <summary>
        /// The only code that unlocks the app; PromptForActivation and SoftwareExpired compare the
        /// decrypted stored code against it by exact, case-sensitive string equality.
        /// </summary>
        public const string ChildCheckInActivationCode = "<ACTIVATION_CODE>";
        /// Represents the symmetric algorithm used for encryption.
        static readonly SymmetricAlgorithm Csp = new TripleDESCryptoServiceProvider();
        // Registry key that holds the activation state.
        const string ChildCheckInRegistryKey = @"SOFTWARE\TaldeRio\Child Check In\";

        /// <summary>
        /// Set by PromptForActivation when its exception message contains "access"; once true,
        /// SoftwareExpired returns true at once without opening the registry. Nothing in this class
        /// resets it.
        /// </summary>
        public static bool HasErrorAccessingKey { get; set; }

        /// <summary>
        /// Decrypts a string using the hard coded key.
        /// </summary>
        /// <param name="value">
        /// The string to be decrypted.
        /// </param>
        /// <returns>
        /// The decrypted string.
        /// </returns>
        public static string DecryptString(string value) {
            // Null or empty input yields "" without error, so a missing "LOC" registry value comes
            // back as "" rather than null.
            if (String.IsNullOrEmpty(value)) {
                return "";
            }
            // Key and IV are assigned on the shared static instance on every call, so encryption
            // and decryption always use the same pair.
            try {
                // Initialize byte arrays with hard coded secret keys. 
                Csp.Key = Convert.FromBase64String("<TRIPLE_DES_KEY_BASE64>");
                Csp.IV = Convert.FromBase64String("<TRIPLE_DES_IV_BASE64>");

                // Create the decryptor and stream objects. 
                ICryptoTransform ct = Csp.CreateDecryptor(Csp.Key, Csp.IV);
                // Input must be Base64 ciphertext; bad Base64 or bad padding throws and lands in
                // the catch below.
                byte[] b = Convert.FromBase64String(value);
                var ms = new MemoryStream();
                var cs = new CryptoStream(ms, ct, CryptoStreamMode.Write);

                // Write the decrypted data to the memory stream. 
                cs.Write(b, 0, b.Length);
                // FlushFinalBlock transforms the last block and removes padding; without it the
                // tail of the plaintext would be missing from ms.
                cs.FlushFinalBlock();
                // Closing the CryptoStream also closes ms, but MemoryStream.ToArray still returns
                // the buffer after close.
                cs.Close();

                // Return the decrypted data string.
                byte[] decryptedData = ms.ToArray();
                return Encoding.UTF8.GetString(decryptedData);
            } catch (Exception ex) {
                // Any failure shows a message, with the inner exception text when there is one,
                // and returns "", which callers treat like an absent value.
                IxvotraMessageBox.ShowDialog(ex.InnerException == null ? $"Unable to decrypt activation code: {ex.Message}" :
                    $"Unable to decrypt activation code: {ex.Message}\r\n\r\n{ex.InnerException.Message}");
                return "";
            }
        }

        /// <summary>
        /// Encrypts a string using the hard coded key.
        /// </summary>
        /// <param name="value">
        /// The string to be encrypted.
        /// </param>        
        /// <returns>
        /// The encrypted string as Base64 String.
        /// </returns>
        public static string EncryptString(string value) {
            // Empty input returns "", so an empty value is stored as an empty line rather than as
            // ciphertext.
            if (value == "") {
                return "";
            }
            // Initialize byte arrays with hard coded secret keys. 
            Csp.Key = Convert.FromBase64String("<TRIPLE_DES_KEY_BASE64>");
            Csp.IV = Convert.FromBase64String("<TRIPLE_DES_IV_BASE64>");
            // Create the encryptor and stream objects. 
            ICryptoTransform ct = Csp.CreateEncryptor(Csp.Key, Csp.IV);
            byte[] b = Encoding.UTF8.GetBytes(value);
            var ms = new MemoryStream();
            var cs = new CryptoStream(ms, ct, CryptoStreamMode.Write);
            // Write the encrypted data to the memory stream. 
            cs.Write(b, 0, b.Length);
            cs.FlushFinalBlock();
            cs.Close();
            // Return the encrypted data string.
            var encryptedData = ms.ToArray();
            // Base64 output fits on one text line or in a registry string and is what
            // DecryptString expects back.
            return Convert.ToBase64String(encryptedData);
        }

        /// <summary>
        /// Reads the stored activation code and works out the evaluation state.
        /// </summary>
        public static bool PromptForActivation(string fileName, ref string activationCode, ref int daysUntilExpiration, ref string expirationDate, ref string lockedFlag) {
            // Returns true in every path except when the stored code equals
            // ChildCheckInActivationCode. The ref values stay as read so far if anything throws.
            try {
                // The file must already exist, or StreamReader throws into the catch. A missing
                // line leaves the ref variable null, because ReadLine returns null at end of file.
                using (var sr = new StreamReader(fileName)) {
                    if ((activationCode = sr.ReadLine()) != null) {
                        activationCode = DecryptString(activationCode);
                        activationCode = activationCode.Trim();
                    }
                    if ((expirationDate = sr.ReadLine()) != null) {
                        expirationDate = DecryptString(expirationDate);
                        expirationDate = expirationDate.Trim();
                    }
                }
                // CreateSubKey opens the key or creates it under HKLM; if it throws, the catch
                // checks the message for "access".
                var activationKey = Registry.LocalMachine.CreateSubKey(ChildCheckInRegistryKey);
                if (activationKey == null) {
                    IxvotraMessageBox.ShowDialog($"Activation - Unable to find registry key: {ChildCheckInRegistryKey}");
                    return true;
                }
                lockedFlag = DecryptString((string)activationKey.GetValue("LOC"));
                // A fresh state is any line missing, or both lines empty with the lock flag empty
                // or "false". It starts an evaluation ending at today's midnight plus 14 days; for
                // example, today 10 March gives an expiry of 24 March 00:00, stored as ticks.
                if (activationCode == null || expirationDate == null || lockedFlag == null ||
                    (activationCode == "" && expirationDate == "" && (lockedFlag == "" || lockedFlag == "false"))) {
                    activationCode = "";
                    var dateExp = new DateTime(DateTime.Today.Year, DateTime.Today.Month, DateTime.Today.Day);
                    dateExp += new TimeSpan(14, 0, 0, 0);
                    expirationDate = dateExp.Ticks.ToString(CultureInfo.InvariantCulture);
                    using (var sw = new StreamWriter(fileName)) {
                        // The empty code is written as is, and because DecryptString maps "" to
                        // "", it reads back as "".
                        sw.WriteLine(activationCode);
                        sw.WriteLine(EncryptString(expirationDate));
                    }
                    daysUntilExpiration = 14;
                    return true;
                }
                // Evaluation in progress: no code but an expiry date. A lock flag other than
                // "false" forces 0 days. Otherwise the count is expiry minus today's midnight: an
                // expiry of 24 March on 20 March gives 4. More than 14 days counts as 0, so a date
                // further out than a new evaluation would set is treated as expired.
                if (activationCode == "" && expirationDate != "") {
                    if (lockedFlag != "false") {
                        daysUntilExpiration = 0;
                    } else {
                        // If parsing fails, expDate stays 0, which is year 1, so the day count
                        // comes out strongly negative.
                        long.TryParse(expirationDate, out long expDate);
                        var time = new DateTime(expDate) - new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
                        daysUntilExpiration = time.Days;
                        if (daysUntilExpiration > 14) {
                            daysUntilExpiration = 0;
                        }
                    }
                    return true;
                }
                // A code is stored but does not match. The days are computed the same way, and an
                // empty expiry counts as tick 0, giving a negative count.
                if (activationCode != "" && activationCode != ChildCheckInActivationCode) {
                    if (lockedFlag != "false") {
                        daysUntilExpiration = 0;
                    } else {
                        long expDate = 0;
                        if (expirationDate != "") {
                            long.TryParse(expirationDate, out expDate);
                        }
                        var time = new DateTime(expDate) - new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
                        daysUntilExpiration = time.Days;
                        if (daysUntilExpiration > 14) {
                            daysUntilExpiration = 0;
                        }
                    }
                    return true;
                }
                // Reached only for a matching code, or when both lines are empty and the lock flag
                // holds some value other than "" or "false". Only the matching code returns false.
                return activationCode != ChildCheckInActivationCode;
            } catch (Exception ex) {
                // Every exception returns true. A message containing "access" sets
                // HasErrorAccessingKey and shows the closing notice; any other error shows its
                // details.
                if (ex.Message.ToLowerInvariant().Contains("access")) {
                    HasErrorAccessingKey = true;
                }
                IxvotraMessageBox.ShowDialog(HasErrorAccessingKey
                    ? "Unable to verify the activation code.  The Child Check In app will now close."
                    : ex.InnerException == null ? "Unable to verify activation code - " + ex.Message
                    : $"Unable to verify activation code - {ex.Message}\r\n\r\n{ex.InnerException.Message}");
                return true;
            }
        }


        /// <summary>
        /// Returns true when the app must stop. It takes the values produced by
        /// PromptForActivation. A matching code writes an encrypted "false" lock and lets the app
        /// run. Any lock flag other than exactly "false" means expired. Positive days with the flag
        /// "false" run normally. Zero or fewer days writes an encrypted "true" lock, so later runs
        /// take the locked branch whatever the date line says.
        /// </summary>
        public static bool SoftwareExpired(string activationCode, int daysUntilExpiration, string lockedFlag) {
            if (HasErrorAccessingKey) {
                return true;
            }
            RegistryKey activationKey;
            try {
                activationKey = Registry.LocalMachine.CreateSubKey(ChildCheckInRegistryKey);
                if (activationKey == null) {
                    IxvotraMessageBox.ShowDialog("Activation - Unable to verify activation");
                    return true;
                }
            } catch (Exception ex) {
                IxvotraMessageBox.ShowDialog(@"Activation - Unable to verify activation.  Here is some additional information: " +
                                         ex.Message);
                return true;
            }
            if (activationCode == ChildCheckInActivationCode) {
                activationKey.SetValue("LOC", EncryptString("false"));
                return false;
            }
            if (lockedFlag != "false") {
                IxvotraMessageBox.ShowDialog("A valid 'Activation Code' has not been entered.\r\n\r\nThe evaluation period has expired.",
                    "Invalid Activation", "", "", false, MessageType.Error);
                return true;
            }
            if (daysUntilExpiration > 0 && lockedFlag == "false") {
                return false;
            }
            if (daysUntilExpiration <= 0) {
                activationKey.SetValue("LOC", EncryptString("true"));
                IxvotraMessageBox.ShowDialog("A valid 'Activation Code' has not been entered.\r\n\r\nThe evaluation period has expired.",
                    "Invalid Activation", "", "", false, MessageType.Error);
                return true;
            }
            return true;
        }

        /// <summary>
        /// Overwrites the file with both values encrypted, code first and expiry second, in the
        /// order PromptForActivation reads them; expirationDate is expected as a tick count string.
        /// </summary>
        public static void StoreActivationCode(string fileName, string activationCode, string expirationDate) {
            using (var sw = new StreamWriter(fileName)) {
                sw.WriteLine(EncryptString(activationCode));
                sw.WriteLine(EncryptString(expirationDate));
            }
        }
    }
}
