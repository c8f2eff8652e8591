namespace SelbeBex {
}
