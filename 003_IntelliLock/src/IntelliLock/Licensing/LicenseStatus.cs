namespace IntelliLock.Licensing
{
    /// <summary>
    /// The outcome of a licence check. NotChecked is first, so a new License is never valid;
    /// only Licensed lets a check pass.
    /// </summary>
    enum LicenseStatus
    {
        NotChecked,
        Licensed,
        LicenseFileNotFound,
        InvalidSignature,
        HardwareNotMatched,
        EvaluationExpired,
        FullVersionExpired,
        ServerValidationFailed,
        FloatingLicenseServerTimeout,
        FloatingLicenseUserExceeded,
        FloatingLicenseServerError
    }

    /// <summary>
    /// Where the current licence was found; None while no licence was found.
    /// </summary>
    enum LicenseLocation
    {
        None,
        HDD,
        ExternalAssembly
    }
}
