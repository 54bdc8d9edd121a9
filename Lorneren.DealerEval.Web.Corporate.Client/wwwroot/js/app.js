// Global functions the client calls through IJSRuntime.

// XsrfHttpMessageHandler: the antiforgery request token, which the server hands out in the JS-readable cookie XSRF-TOKEN.
window.getAntiForgeryToken = function () {
    const prefix = 'XSRF-TOKEN=';
    const cookie = document.cookie.split(';').map(c => c.trim()).find(c => c.startsWith(prefix));
    return cookie ? decodeURIComponent(cookie.substring(prefix.length)) : '';
};

// FileUpload: empties the file inputs so that the same file can be chosen again.
window.clearFileInputs = function () {
    document.querySelectorAll('input[type=file]').forEach(input => input.value = '');
};
