/*
 * Stand-in for msiexec.exe's /x (stubs/bin/msiexec.exe hands it the argument after /x): removes
 * the product, named by its product code or its package path, through the Windows Installer
 * stand-in (libmsi.so, the same state folder), and exits with the installer's result: 1605, an
 * unknown product, which this system's 8-bit exit status carries as 69.
 */
unsigned int MsiConfigureProduct(const char *product, int level, int install_state);
unsigned int MsiInstallProduct(const char *package, const char *cmdline);

int main(int argc, char **argv)
{
    if (argc < 2) return 1639; /* ERROR_INVALID_COMMAND_LINE */
    return argv[1][0] == '{' ? (int)MsiConfigureProduct(argv[1], 0, 2 /* INSTALLSTATE_ABSENT */)
                             : (int)MsiInstallProduct(argv[1], "REMOVE=ALL");
}
